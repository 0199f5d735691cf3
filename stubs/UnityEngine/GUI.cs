// Stand-in for Unity's immediate-mode GUI, GUIStyle/GUIContent/GUISkin, GUIElement/GUIText/GUITexture, TextEditor, GUIUtility and Font (plain state, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public sealed class Font : Object {
		public Material material;
		public bool dynamic = true;
		public int fontSize;
		public int lineHeight = 16;
		public string[] fontNames = new string[0];

		public Font() {
			name = "";
		}

		public Font(string name) {
			this.name = name;
		}
	}

	[Serializable]
	public class GUIContent {
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none {
			get { return new GUIContent(""); }
		}

		public GUIContent() {
		}

		public GUIContent(string text) {
			this.text = text;
		}

		public GUIContent(Texture image) {
			this.image = image;
		}

		public GUIContent(string text, Texture image) {
			this.text = text;
			this.image = image;
		}

		public GUIContent(string text, string tooltip) {
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(string text, Texture image, string tooltip) {
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(GUIContent src) {
			text = src.text;
			image = src.image;
			tooltip = src.tooltip;
		}
	}

	[Serializable]
	public sealed class GUIStyleState {
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);
	}

	[Serializable]
	public sealed class GUIStyle {
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public GUIStyleState onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public bool richText = true;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;

		public static GUIStyle none {
			get { return new GUIStyle(); }
		}

		public GUIStyle() {
		}

		public GUIStyle(GUIStyle other) {
			if (other == null) return;
			name = other.name;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
			onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
			border = other.border; margin = other.margin; padding = other.padding; overflow = other.overflow;
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
		}

		static GUIStyleState Copy(GUIStyleState s) {
			GUIStyleState c = new GUIStyleState();
			if (s != null) { c.background = s.background; c.textColor = s.textColor; }
			return c;
		}

		internal int Internal_FontSize() {
			return fontSize > 0 ? fontSize : 16;
		}

		/// <summary>One line is fontSize high; a character half as wide (no real font metrics).</summary>
		public float lineHeight {
			get { return Internal_FontSize(); }
		}

		public Vector2 CalcSize(GUIContent content) {
			string t = content == null || content.text == null ? "" : content.text;
			string[] lines = t.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float w = fixedWidth > 0f ? fixedWidth : longest * Internal_FontSize() * 0.5f;
			float h = fixedHeight > 0f ? fixedHeight : lines.Length * Internal_FontSize();
			return new Vector2(w, h);
		}

		public float CalcHeight(GUIContent content, float width) {
			return CalcSize(content).y;
		}
	}

	public sealed class GUISkin : Object {
		public Font font;
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle window = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUISkin() {
			name = "";
		}

		public GUIStyle FindStyle(string styleName) {
			foreach (GUIStyle s in new GUIStyle[] { box, label, button, textField, textArea, toggle, window }) if (s != null && s.name == styleName) return s;
			if (customStyles != null) foreach (GUIStyle s in customStyles) if (s != null && s.name == styleName) return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName) {
			GUIStyle s = FindStyle(styleName);
			return s ?? GUIStyle.none;
		}
	}

	/// <summary>Immediate-mode GUI: draws nothing; buttons are never pressed. Labels drawn in the current frame
	/// are kept for the host (Internal_Labels).</summary>
	public class GUI {
		/// <summary>A label drawn this frame.</summary>
		public struct Internal_Label {
			public Rect position;
			public string text;
		}

		static GUISkin s_Skin;
		static readonly List<Internal_Label> labels = new List<Internal_Label>();
		static int labelsFrame = -1;

		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static Color backgroundColor = new Color(1f, 1f, 1f, 1f);
		public static Color contentColor = new Color(1f, 1f, 1f, 1f);
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin {
			get {
				if (s_Skin == null) s_Skin = new GUISkin();
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static string tooltip {
			get { return ""; }
			set { }
		}

		/// <summary>The labels drawn by OnGUI in the current frame (text and rect, in drawing order).</summary>
		public static IList<Internal_Label> Internal_Labels {
			get { return labelsFrame == Time.frameCount ? labels.AsReadOnly() : new List<Internal_Label>().AsReadOnly(); }
		}

		static void Record(Rect position, string text) {
			if (labelsFrame != Time.frameCount) {
				labels.Clear();
				labelsFrame = Time.frameCount;
			}
			Internal_Label l;
			l.position = position;
			l.text = text ?? "";
			labels.Add(l);
		}

		public static void Label(Rect position, string text) { Record(position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(position, text); }
		public static void Label(Rect position, GUIContent content) { Record(position, content == null ? "" : content.text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(position, content == null ? "" : content.text); }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, Texture image, GUIStyle style) { }

		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, Texture image) { }

		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

		internal static void Internal_Reset() {
			s_Skin = null;
			labels.Clear();
			labelsFrame = -1;
			color = new Color(1f, 1f, 1f, 1f);
			backgroundColor = new Color(1f, 1f, 1f, 1f);
			contentColor = new Color(1f, 1f, 1f, 1f);
			enabled = true;
			changed = false;
			depth = 0;
			matrix = Matrix4x4.identity;
		}
	}

	public class GUIUtility {
		static string s_CopyBuffer = "";

		/// <summary>The clipboard (kept in memory).</summary>
		public static string systemCopyBuffer {
			get { return s_CopyBuffer; }
			set { s_CopyBuffer = value ?? ""; }
		}

		public static int hotControl;
		public static int keyboardControl;

		internal static void Internal_Reset() {
			s_CopyBuffer = "";
			hotControl = 0;
			keyboardControl = 0;
		}
	}

	/// <summary>Unity's text editing state behind text fields; used off screen to reach the clipboard.</summary>
	public class TextEditor {
		public GUIContent content = new GUIContent();
		public Rect position;
		public GUIStyle style = GUIStyle.none;
		public bool multiline;
		public bool isPasswordField;
		public int pos;
		public int selectPos;

		public string text {
			get { return content.text ?? ""; }
			set { content.text = value ?? ""; ClampPos(); }
		}

		public int cursorIndex { get { return pos; } set { pos = value; } }
		public int selectIndex { get { return selectPos; } set { selectPos = value; } }

		void ClampPos() {
			int n = text.Length;
			pos = Mathf.Clamp(pos, 0, n);
			selectPos = Mathf.Clamp(selectPos, 0, n);
		}

		public bool hasSelection {
			get { return pos != selectPos; }
		}

		public string SelectedText {
			get {
				ClampPos();
				int a = Math.Min(pos, selectPos), b = Math.Max(pos, selectPos);
				return text.Substring(a, b - a);
			}
		}

		public void SelectAll() {
			pos = 0;
			selectPos = text.Length;
		}

		public void SelectNone() {
			selectPos = pos;
		}

		/// <summary>Puts the selected text on the clipboard (GUIUtility.systemCopyBuffer).</summary>
		public void Copy() {
			if (selectPos == pos || isPasswordField) return;
			GUIUtility.systemCopyBuffer = SelectedText;
		}

		public bool Paste() {
			string clip = GUIUtility.systemCopyBuffer;
			if (string.IsNullOrEmpty(clip)) return false;
			ClampPos();
			int a = Math.Min(pos, selectPos), b = Math.Max(pos, selectPos);
			text = text.Substring(0, a) + clip + text.Substring(b);
			pos = selectPos = a + clip.Length;
			return true;
		}
	}

	// ---------------------------------------------------------------- GUI elements (screen-space, from the object's position in viewport units)

	public class GUIElement : Behaviour {
		/// <summary>Rect in screen pixels (origin bottom left).</summary>
		public virtual Rect GetScreenRect() {
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}

		public Rect GetScreenRect(Camera camera) {
			return GetScreenRect();
		}

		public bool HitTest(Vector3 screenPosition) {
			Rect r = GetScreenRect();
			return screenPosition.x >= r.xMin && screenPosition.x < r.xMax && screenPosition.y >= r.yMin && screenPosition.y < r.yMax;
		}

		public bool HitTest(Vector3 screenPosition, Camera camera) {
			return HitTest(screenPosition);
		}
	}

	public sealed class GUIText : GUIElement {
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Font font;
		public Material material;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Vector2 pixelOffset;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;

		/// <summary>Placed at the object's viewport position plus pixelOffset, by anchor; a character is half the font
		/// size wide, a line the font size high (16 when unset).</summary>
		public override Rect GetScreenRect() {
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x;
			float y = p.y * Screen.height + pixelOffset.y;
			int size = fontSize > 0 ? fontSize : 16;
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * size * 0.5f;
			float h = lines.Length * size * lineSpacing;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			float left = x - w * 0.5f * col;
			float bottom = row == 0 ? y - h : row == 1 ? y - h * 0.5f : y;
			return new Rect(left, bottom, w, h);
		}
	}

	public sealed class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public RectOffset border = new RectOffset();

		/// <summary>The object's viewport position and scale (scale 1 = the whole screen) plus pixelInset.</summary>
		public override Rect GetScreenRect() {
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect((p.x - s.x * 0.5f) * w + pixelInset.x, (p.y - s.y * 0.5f) * h + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}
}
