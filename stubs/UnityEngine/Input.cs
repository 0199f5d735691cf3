// Stand-in for Unity's Input, KeyCode, Touch and TouchPhase (keys and mouse fed by the host between frames; no touch screen).
using System;
using System.Text;

namespace UnityEngine {

	// Unity's key codes with Unity's values.
	public enum KeyCode {
		None = 0,
		Backspace = 8,
		Delete = 127,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
		Joystick1Button0 = 350,
		Joystick1Button1 = 351,
		Joystick1Button2 = 352,
		Joystick1Button3 = 353,
		Joystick1Button4 = 354,
		Joystick1Button5 = 355,
		Joystick1Button6 = 356,
		Joystick1Button7 = 357,
		Joystick1Button8 = 358,
		Joystick1Button9 = 359,
		Joystick1Button10 = 360,
		Joystick1Button11 = 361,
		Joystick1Button12 = 362,
		Joystick1Button13 = 363,
		Joystick1Button14 = 364,
		Joystick1Button15 = 365,
		Joystick1Button16 = 366,
		Joystick1Button17 = 367,
		Joystick1Button18 = 368,
		Joystick1Button19 = 369,
		Joystick2Button0 = 370,
		Joystick2Button1 = 371,
		Joystick2Button2 = 372,
		Joystick2Button3 = 373,
		Joystick2Button4 = 374,
		Joystick2Button5 = 375,
		Joystick2Button6 = 376,
		Joystick2Button7 = 377,
		Joystick2Button8 = 378,
		Joystick2Button9 = 379,
		Joystick2Button10 = 380,
		Joystick2Button11 = 381,
		Joystick2Button12 = 382,
		Joystick2Button13 = 383,
		Joystick2Button14 = 384,
		Joystick2Button15 = 385,
		Joystick2Button16 = 386,
		Joystick2Button17 = 387,
		Joystick2Button18 = 388,
		Joystick2Button19 = 389,
		Joystick3Button0 = 390,
		Joystick3Button1 = 391,
		Joystick3Button2 = 392,
		Joystick3Button3 = 393,
		Joystick3Button4 = 394,
		Joystick3Button5 = 395,
		Joystick3Button6 = 396,
		Joystick3Button7 = 397,
		Joystick3Button8 = 398,
		Joystick3Button9 = 399,
		Joystick3Button10 = 400,
		Joystick3Button11 = 401,
		Joystick3Button12 = 402,
		Joystick3Button13 = 403,
		Joystick3Button14 = 404,
		Joystick3Button15 = 405,
		Joystick3Button16 = 406,
		Joystick3Button17 = 407,
		Joystick3Button18 = 408,
		Joystick3Button19 = 409,
		Joystick4Button0 = 410,
		Joystick4Button1 = 411,
		Joystick4Button2 = 412,
		Joystick4Button3 = 413,
		Joystick4Button4 = 414,
		Joystick4Button5 = 415,
		Joystick4Button6 = 416,
		Joystick4Button7 = 417,
		Joystick4Button8 = 418,
		Joystick4Button9 = 419,
		Joystick4Button10 = 420,
		Joystick4Button11 = 421,
		Joystick4Button12 = 422,
		Joystick4Button13 = 423,
		Joystick4Button14 = 424,
		Joystick4Button15 = 425,
		Joystick4Button16 = 426,
		Joystick4Button17 = 427,
		Joystick4Button18 = 428,
		Joystick4Button19 = 429
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		const int KeyCount = 512;

		// What the host holds now; set between frames through the feeding API below.
		static readonly bool[] hostHeld = new bool[KeyCount];
		// Pressed since the last latch, so a press and release between two frames still holds the key for one frame.
		static readonly bool[] hostPressed = new bool[KeyCount];
		static Vector3 hostMouse;
		static float hostScroll;
		static readonly StringBuilder hostText = new StringBuilder();

		// What the scripts see during a frame, latched by Internal_BeginFrame.
		static readonly bool[] held = new bool[KeyCount];
		static readonly bool[] down = new bool[KeyCount];
		static readonly bool[] up = new bool[KeyCount];
		static Vector3 mouse, mouseDelta;
		static float scroll;
		static string text = "";

		// ---- What the scripts call ----

		public static bool GetKey(KeyCode key) { int k = (int)key; return k >= 0 && k < KeyCount && held[k]; }
		public static bool GetKeyDown(KeyCode key) { int k = (int)key; return k >= 0 && k < KeyCount && down[k]; }
		public static bool GetKeyUp(KeyCode key) { int k = (int)key; return k >= 0 && k < KeyCount && up[k]; }

		public static bool GetMouseButton(int button) { return button >= 0 && button <= 6 && GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button <= 6 && GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button <= 6 && GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return mouse; } }

		public static string inputString { get { return text; } }

		// The axes of Unity's default input settings that the scripts read; keys give -1, 0 or 1 (no smoothing).
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static float GetAxisRaw(string axisName) {
			switch (axisName) {
			case "Horizontal": return KeyAxis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
			case "Vertical": return KeyAxis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
			case "Mouse X": return mouseDelta.x * 0.1f;
			case "Mouse Y": return mouseDelta.y * 0.1f;
			case "Mouse ScrollWheel": return scroll;
			}
			throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
		}

		static float KeyAxis(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2) {
			float v = 0f;
			if (GetKey(pos1) || GetKey(pos2)) v += 1f;
			if (GetKey(neg1) || GetKey(neg2)) v -= 1f;
			return v;
		}

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

		// ---- The host's feeding API (between frames; takes effect at the next frame) ----

		// Holds or releases a key (KeyCode.Mouse0..6 are the mouse buttons). SetKey(k, true) then SetKey(k, false)
		// before the next frame is a tap: held (and Down) for one frame, Up the frame after.
		public static void SetKey(KeyCode key, bool isDown) {
			int k = (int)key;
			if (k < 0 || k >= KeyCount) return;
			if (isDown && !hostHeld[k]) hostPressed[k] = true;
			hostHeld[k] = isDown;
		}

		// 0 left, 1 right, 2 middle.
		public static void SetMouseButton(int button, bool isDown) {
			if (button < 0 || button > 6) return;
			SetKey(KeyCode.Mouse0 + button, isDown);
		}

		// Screen pixels, origin bottom-left. "Mouse X"/"Mouse Y" are the motion since the previous frame * 0.1.
		public static void SetMousePosition(Vector3 position) {
			hostMouse = new Vector3(position.x, position.y, 0f);
		}

		// The wheel's value for the next frame only ("Mouse ScrollWheel"); calls before one frame add up.
		public static void SetScrollWheel(float value) {
			hostScroll += value;
		}

		// Characters typed before the next frame (inputString for that frame).
		public static void TypeText(string s) {
			if (s != null) hostText.Append(s);
		}

		// Everything released, mouse at (0,0), nothing typed; also forgets the mouse-over state of the OnMouse events.
		public static void ResetAll() {
			Array.Clear(hostHeld, 0, KeyCount);
			Array.Clear(hostPressed, 0, KeyCount);
			Array.Clear(held, 0, KeyCount);
			Array.Clear(down, 0, KeyCount);
			Array.Clear(up, 0, KeyCount);
			hostMouse = mouse = mouseDelta = Vector3.zero;
			hostScroll = scroll = 0f;
			hostText.Length = 0;
			text = "";
			MouseEvents.Internal_Reset();
		}

		// ---- The frame loop's hooks ----

		// Latches the host's state for this frame: Down and Up are true for exactly one frame after a change.
		internal static void Internal_BeginFrame() {
			for (int k = 0; k < KeyCount; k++) {
				bool now = hostHeld[k] || hostPressed[k];
				hostPressed[k] = false;
				down[k] = now && !held[k];
				up[k] = !now && held[k];
				held[k] = now;
			}
			mouseDelta = hostMouse - mouse;
			mouse = hostMouse;
			scroll = hostScroll;
			hostScroll = 0f;
			text = hostText.ToString();
			hostText.Length = 0;
		}

		// The frame's one-frame values are spent.
		internal static void Internal_EndFrame() {
			Array.Clear(down, 0, KeyCount);
			Array.Clear(up, 0, KeyCount);
			mouseDelta = Vector3.zero;
			scroll = 0f;
			text = "";
		}
	}
}
