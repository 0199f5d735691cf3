/*
 * Drives the settings hub, the input hub, the error handler, the integer lerps and the FPS counter
 * through the test engine, and checks what each one visibly does. Each test resets the engine,
 * directly or by starting a scene, and builds its components as new game objects. It then takes
 * one Engine.Step so they register before anything is asserted. FCConfig and FCInput share the FC
 * hub, so a setting such as MouseInvert changes what FCInput reports. The error tests add a script
 * that throws from Update, then read the pause state, the clipboard text and the message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 23-25: the settings and input hub (FCConfig, FCInput, FC), the error capture (CCErrorHandler) and the FPS counter.
public class SettingsTests
{
	// A main camera with the image effects FCConfig switches, and an orthographic camera beside it.
	static Camera Cameras()
	{
		// Clears the objects and engine state left by earlier tests, so the scene holds only these
		// two cameras.
		Engine.Reset();
		Camera cam = new GameObject("Main", typeof(Camera), typeof(AntialiasingAsPostEffect), typeof(Bloom),
			typeof(SENaturalBloomAndDirtyLens), typeof(NoiseAndGrain), typeof(Vignetting)).GetComponent<Camera>();
		// The tag makes this the camera Camera.main returns, which is the one whose effects and
		// HDR the settings switch.
		cam.tag = "MainCamera";
		new GameObject("Ortho", typeof(Camera)).GetComponent<Camera>().orthographic = true;
		return cam;
	}

	/// <summary>
	/// Each option is set once in range and once out of range: 3 for VSync leaves 2, 5.5 for
	/// LODBias leaves 3.5, and a MouseSpeed of 50 reads back as 30.
	/// </summary>
	[Fact]
	public void SettingsWriteTheEngineIgnoreValuesOutOfRangeAndKeepOthersOnAShadowQualityChange()
	{
		Camera cam = Cameras();
		FCConfig cfg = new GameObject("Config", typeof(FCConfig)).GetComponent<FCConfig>();
		int resized = 0;
		cfg.OnScreenResolutionChangeEvent += () => resized++;
		Engine.Step();
		Assert.Same(cfg, FC.Config);

		cfg.VSync = 2;
		cfg.VSync = 3;
		cfg.TextureQuality = 3;
		cfg.LODBias = 3.5f;
		cfg.LODBias = 5.5f;
		cfg.ShadowDistance = 4.9f;
		cfg.Fog = true;
		cfg.CameraHDR = true;
		cfg.CameraBloom = false;
		cfg.CameraSEBloom = false;
		cfg.MouseSpeed = 50f;
		Assert.Equal(2, QualitySettings.vSyncCount);
		Assert.Equal(3, QualitySettings.masterTextureLimit);
		Assert.Equal(3.5f, QualitySettings.lodBias);
		// The ShadowDistance of 4.9 set above arrives in QualitySettings as 150, not as the raw
		// value.
		Assert.Equal(150f, QualitySettings.shadowDistance);
		Assert.True(RenderSettings.fog);
		Assert.True(cam.hdr);
		Assert.False(Camera.allCameras.First(c => c.orthographic).hdr);
		Assert.False(cam.GetComponent<Bloom>().enabled);
		Assert.False(cam.GetComponent<SENaturalBloomAndDirtyLens>().enabled);
		Assert.True(cam.GetComponent<Vignetting>().enabled);
		Assert.Equal(30f, cfg.MouseSpeed);

		// The level's preset would reset vsync, texture limit and LOD bias: the snapshot writes them back.
		cfg.ShadowQuality = 2;
		// The quality level follows the new shadow quality, while the earlier values 2, 3 and 3.5
		// read back unchanged through the properties.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(2, cfg.VSync);
		Assert.Equal(3, cfg.TextureQuality);
		Assert.Equal(3.5f, cfg.LODBias);
		Assert.False(cfg.CameraSEBloom);
		Assert.True(cfg.CameraFXAA);

		// A resize, by the window or through the settings, raises the event once.
		Screen.SetResolution(1024, 768, false);
		// Two steps pass, yet the count ends at 1: the window resize is reported once, not on
		// every frame after it.
		Engine.Step();
		Engine.Step();
		Assert.Equal(1, resized);
		Assert.Equal(1024, cfg.DisplayResolution.width);
		cfg.SetDisplayResolution(new Resolution { width = 800, height = 600 });
		Engine.Step();
		Assert.Equal(2, resized);
		Assert.Equal(600, cfg.DisplayResolution.height);
	}

	/// <summary>
	/// The cursor starts at the screen centre (640, 360). A motion of (50, 20) at 0.1 times speed
	/// 20 moves it by (100, 40) to (740, 400), and a jump to (5000, -5000) pins it at the corner
	/// (1280, 0).
	/// </summary>
	[Fact]
	public void InputMovesTheCursorByTheMouseAndRaisesKeyEvents()
	{
		Cameras();
		FCConfig cfg = new GameObject("Config", typeof(FCConfig)).GetComponent<FCConfig>();
		FCInput input = new GameObject("Input", typeof(FCInput)).GetComponent<FCInput>();
		var events = new List<string>();
		// The key-down handler also records GetMouse, so the test sees that frame's delta: (5, -2)
		// before MouseInvert and (5, 2) after.
		input.GetKeyDownHandler += k => events.Add("down " + k + " " + input.GetMouse());
		input.GetKeyUpHandler += k => events.Add("up " + k);
		input.GetVirtualKeyDownHandler += k => events.Add("vdown " + k);
		input.GetInputStringHandler += s => events.Add("text " + s);
		Engine.Step();
		Assert.Same(input, FC.Input);
		Assert.Equal(new Vector2(640f, 360f), input.MousePos);

		// Mouse X/Y are 0.1 of the motion, times the mouse speed of 20; GetMouse gives them with Y inverted.
		Input.SetMousePosition(new Vector3(50f, 20f, 0f));
		Input.SetKey(KeyCode.W, true);
		Input.TypeText("w");
		Engine.Step();
		Assert.Equal(new Vector2(740f, 400f), input.MousePos);
		Assert.Equal(new Vector2(100f, 40f), input.MousePosCursor);

		// With MouseInvert Y is as it is; Ctrl+Up is the scroll key, not the history key.
		cfg.MouseInvert = true;
		Input.SetMousePosition(new Vector3(100f, 40f, 0f));
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetKey(KeyCode.UpArrow, true);
		Engine.Step();
		// Typed text comes before the key events, and W gives both its key and VKEY_FORWARD; with
		// Control held, the Up arrow maps to VKEY_CONSOLE_SCROLL_UP.
		Assert.Equal(new[] { "text w", "down W " + new Vector2(5f, -2f), "vdown VKEY_FORWARD", "up W",
			"down UpArrow " + new Vector2(5f, 2f), "down LeftControl " + new Vector2(5f, 2f), "vdown VKEY_CONSOLE_SCROLL_UP" }, events);

		Input.SetMousePosition(new Vector3(5000f, -5000f, 0f));
		Engine.Step();
		Assert.Equal(new Vector2(1280f, 0f), input.MousePos);
	}

	/// <summary>
	/// Throws on its first Update only, so exactly one exception reaches the handler.
	/// </summary>
	public class Faulty : MonoBehaviour
	{
		public bool thrown;

		void Update()
		{
			if (!thrown) {
				thrown = true;
				throw new InvalidOperationException("boom");
			}
		}
	}

	[Fact]
	public void AScriptExceptionPausesTheGameAndShowsInTheMessageBox()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		Core core = Core.instance;
		CCErrorHandler handler = CCErrorHandler.instance;
		Assert.NotNull(handler);

		// A second handler removes itself; a warning is recorded but does not stop the game.
		GameObject second = new GameObject("second", typeof(CCErrorHandler));
		Debug.LogWarning("careful");
		Engine.Step();
		Assert.False(second);
		Assert.Equal("careful", handler.CONDITION);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(handler.called);

		new GameObject("faulty", typeof(Faulty));
		Engine.Step();
		Assert.True(handler.called);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(core.ux.IGNORE_INPUTS);
		Assert.All(core.fleetPanels, p => Assert.False(p.activeSelf));
		Assert.True(core.menu.Fader.gameObject.activeSelf);
		Assert.Equal(0.65f, core.menu.Fader.alpha);
		// The report opens with the exception type, its message and a blank line; the stack trace
		// after it names the Faulty script.
		Assert.StartsWith("InvalidOperationException: boom\n\n", GUIUtility.systemCopyBuffer);
		Assert.Contains("Faulty", GUIUtility.systemCopyBuffer);

		// The box fades in and types the message while the game stays paused.
		Engine.Run(6f);
		Assert.Equal(GUIUtility.systemCopyBuffer, handler.MessageBox.Body.text);
		Assert.Equal(1f, handler.MessageBox.cg.alpha);
		Assert.Equal(0f, Time.timeScale);
	}

	public class Faultier : MonoBehaviour
	{
		void Update() { throw new InvalidOperationException("again"); }
	}

	[Fact]
	public void AnExceptionEveryFrameShowsTheFirstInTheBoxWhichTypesOutAndCloses()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		UIMessageBox box = CCErrorHandler.instance.MessageBox;
		new GameObject("faulty", typeof(Faultier));
		Engine.Run(6f);
		Assert.StartsWith("InvalidOperationException: again\n\n", box.Body.text);
		Assert.Equal(1f, box.cg.alpha);
		// Three frames with the cursor on OKButton, with the button up, down and up again, make
		// one full click.
		for (int i = 0; i < 3; i++) {
			Input.SetMousePosition(box.transform.Find("OKButton").position);
			Input.SetMouseButton(0, i == 1);
			Engine.Step();
		}
		Engine.Run(1f);
		Assert.Equal(0f, box.cg.alpha);
	}

	[Fact]
	public void IntegerLerpsReachTheirTargetAtTheFrameRate()
	{
		Engine.Reset();
		Engine.Step();
		int up = 0, down = 20;
		for (int i = 0; i < 100; i++) {
			up = FCTween.LerpValue(up, 20);
			down = FCTween.LerpValueFixed(down, 0);
		}
		Assert.Equal(20, up);
		Assert.Equal(0, down);
	}

	/// <summary>
	/// The label stays empty for the first 0.9 seconds. After 2.1 seconds in all it shows the
	/// one-second average with two decimals, and Single also checks that only one label is drawn.
	/// </summary>
	[Fact]
	public void TheFpsLabelAveragesOverASecond()
	{
		Engine.Reset();
		new GameObject("fps", typeof(FPSCounter));
		Engine.Run(0.9f);
		Assert.Equal("", GUI.Internal_Labels.Single().text);
		Engine.Run(1.2f);
		Assert.Equal("FPS: 50.00", GUI.Internal_Labels.Single().text);
	}
}
