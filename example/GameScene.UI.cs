// The start's scene: the menu (AACoreMenu, in both scenes), the message boxes and the game's panels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;

public static partial class GameScene
{
	static readonly string[] SlideTexts = {
		"A space strategy and tactics demo",
		"Command your fleet. Hold the line.",
		"Thank you for playing",
	};

	/// <summary>
	/// The menu on "MenuCanvas": the slides, the button panel (start or restart, tutorial, mute, quit), the loading
	/// bar and the Fader over them; its message boxes on "MessageCanvas", above the Fader. In the game the menu is
	/// the Escape menu: its buttons wait hidden, the slides wait for the end of the game, and the Fader starts
	/// covering the screen (the mission fades it in).
	/// </summary>
	static AACoreMenu MakeMenu(bool inGame, Transform cameraTransform, Canvas messages)
	{
		Canvas canvas = MakeCanvas("MenuCanvas", 5);
		AACoreMenu menu = Make("_Menu", null, typeof(AACoreMenu)).GetComponent<AACoreMenu>();
		menu.camera = cameraTransform;
		menu.gameState = inGame ? AACoreMenu.GameState.Playing : AACoreMenu.GameState.None;
		menu.MENUTHEME = AudioClip.Create("MenuTheme", 44100 * 120, 2, 44100, false);

		RectTransform slides = Stretch("Slides", canvas.transform);
		menu.slides = new List<AACoreMenu.Slide>();
		for (int i = 0; i < SlideTexts.Length; i++) {
			RectTransform slide = Stretch("Slide" + i, slides);
			Label("Text", slide, Screen.width / 2f, Screen.height / 2f + 120f, 800f, 60f, SlideTexts[i]);
			slide.gameObject.SetActive(false);
			menu.slides.Add(new AACoreMenu.Slide { slide = slide, skippable = slide, secondsToPause = 3 });
		}

		RectTransform panel = UI("ButtonPanel", canvas.transform, Screen.width / 2f, 220f, 260f, 220f, typeof(CanvasGroup));
		menu.buttonPanel = panel.GetComponent<CanvasGroup>();
		menu.startButton = MakeButton("StartButton", panel, 130f, 195f, 220f, 36f, inGame ? "RESTART" : "START",
			inGame ? (UnityEngine.Events.UnityAction)menu.StartDemo : menu.showAlphaMessage);
		menu.startButtonText = menu.startButton.GetComponentInChildren<Text>();
		MakeButton("TutorialButton", panel, 130f, 145f, 220f, 36f, "TUTORIALS", menu.showTutorialMessage);
		UnityEngine.UI.Button mute = MakeButton("MuteButton", panel, 130f, 95f, 220f, 36f, "MUTE MUSIC", menu.muteMusic);
		menu.Check = Img("Check", mute.transform, 200f, 18f, 20f, 20f);
		menu.Check.gameObject.SetActive(false);
		MakeButton("QuitButton", panel, 130f, 45f, 220f, 36f, "QUIT", menu.Quit);
		if (inGame) panel.gameObject.SetActive(false);

		menu.LoadingBarBackground = Img("LoadingBarBackground", canvas.transform, Screen.width / 2f, 80f, 400f, 12f);
		menu.LoadingBar = Img("LoadingBar", menu.LoadingBarBackground.transform, 200f, 6f, 400f, 12f);

		Image fader = Stretch("Fader", canvas.transform, typeof(Image), typeof(CanvasGroup)).GetComponent<Image>();
		fader.color = Color.black;
		menu.Fader = fader.GetComponent<CanvasGroup>();
		menu.Fader.alpha = inGame ? 1f : 0f;
		fader.gameObject.SetActive(inGame);

		menu.alphaMessage = MessageBox("AlphaMessage", messages.transform, "PLEASE NOTE", false);
		menu.tutorialMessage = MessageBox("TutorialMessage", messages.transform, "TUTORIALS", false);
		UIMessageBox tutorial = menu.tutorialMessage;
		tutorial.buttons.Add(MakeButton("BeginnerButton", tutorial.transform, 250f, 30f, 120f, 30f, "BEGINNER", tutorial.beginnerTutorial));
		tutorial.buttons.Add(MakeButton("AdvancedButton", tutorial.transform, 390f, 30f, 120f, 30f, "ADVANCED", tutorial.advancedTutorial));
		return menu;
	}

	/// <summary>
	/// A draggable message box (invisible until shown) with its title, the body its message is typed into, and an
	/// OK button (and a Quit button when asked).
	/// </summary>
	static UIMessageBox MessageBox(string name, Transform parent, string title, bool quit)
	{
		RectTransform root = UI(name, parent, Screen.width / 2f, Screen.height / 2f + 60f, 520f, 260f,
			typeof(Image), typeof(CanvasGroup), typeof(UIMessageBox));
		root.GetComponent<Image>().raycastTarget = true;
		UIMessageBox box = root.GetComponent<UIMessageBox>();
		box.cg = root.GetComponent<CanvasGroup>();
		box.cg.alpha = 0f;
		box.cg.blocksRaycasts = false;
		box.Title = Label("Title", root, 260f, 240f, 500f, 24f, title);
		box.Body = Label("Body", root, 260f, 140f, 500f, 160f, "");
		box.buttons = new List<UnityEngine.UI.Button>();
		box.buttons.Add(MakeButton("OKButton", root, 100f, 30f, 120f, 30f, "OK", box.OK));
		if (quit) box.buttons.Add(MakeButton("QuitButton", root, 420f, 30f, 120f, 30f, "QUIT", box.Quit));
		return box;
	}

	/// <summary>
	/// The game's panels on "GameUI" (Core, CoreUX, CorePlayer, CoreCarrier, AAPlayer and the mission take theirs from
	/// here): the fleet panel, the flotilla hot bar, the time and wave texts, the station's bar, resources, the
	/// tooltip, the carrier window and the battle-grid button.
	/// </summary>
	static void MakeGameUI(Canvas ui, Core core, AAPlayer player, AAGameController controller, Prefabs p)
	{
		Transform root = ui.transform;
		CoreUX ux = core.GetComponent<CoreUX>();
		ABCoreOrders orders = core.GetComponent<ABCoreOrders>();

		// Fleet panel: the pack rows (one under another) and the loose fleet icons (in a row) over a backdrop.
		RectTransform fleet = UI("FleetPanel", root, 130f, 150f, 240f, 260f);
		core.bgWindow = Stretch("FleetBackground", fleet, typeof(Image)).gameObject;
		core.bgWindow.GetComponent<Image>().raycastTarget = false;
		core.bgWindow.SetActive(false);
		core.packGrid = UI("PackGrid", fleet, 120f, 160f, 240f, 200f, typeof(VerticalLayoutGroup)).gameObject;
		core.detachedGrid = UI("DetachedGrid", fleet, 120f, 30f, 240f, 40f, typeof(HorizontalLayoutGroup)).gameObject;
		core.fleetPanels = new List<GameObject> { fleet.gameObject };

		// Flotilla hot bar: one button per flotilla (the first free one takes the next player flotilla); a panel.
		RectTransform bar = UI("FlotillaBar", root, 130f, Screen.height - 30f, 240f, 40f);
		Hover(bar.gameObject, orders.entersPanel, orders.leavesPanel, null);
		string[] symbols = { "α", "β", "γ", "δ" };
		player.UIIcons = new List<AAPlayer.FlotillaIcons>();
		for (int i = 0; i < symbols.Length; i++) {
			Image bg = Img("Flotilla" + i, bar, 30f + i * 60f, 20f, 50f, 36f, true);
			UIFlotilla f = bg.gameObject.AddComponent<UIFlotilla>();
			Img("Selected", bg.transform, 25f, 18f, 50f, 36f).gameObject.SetActive(false);
			f.uifText = Label("Symbol", bg.transform, 25f, 18f, 50f, 36f, symbols[i]);
			f.colourEnabled = Color.white;
			f.colourDisabled = Color.gray;
			UnityEventTools.AddPersistentListener(bg.gameObject.AddComponent<UnityEngine.UI.Button>().onClick, f.OnClick);
			player.UIIcons.Add(new AAPlayer.FlotillaIcons { flotillaName = (AAPlayer.FlotillaName)i, UIIcons = bg.transform, flotillaSymbol = symbols[i], script = f });
		}

		ux.timeText = Label("TimeText", root, Screen.width / 2f, Screen.height - 20f, 300f, 24f, "");
		controller.secondsCounting = Label("WaveText", root, Screen.width / 2f, Screen.height - 50f, 400f, 24f, "");
		Image station = Img("StationBar", root, Screen.width / 2f, Screen.height - 80f, 300f, 10f);
		controller.missionBar = Img("Fill", station.transform, 150f, 5f, 300f, 10f);

		CorePlayer cp = core.GetComponent<CorePlayer>();
		cp.playerFaction = Mechanics.Factions.Player;
		cp.uiElements = new CorePlayer.UIElements();
		RectTransform res = UI("Resources", root, Screen.width - 150f, Screen.height - 20f, 300f, 24f);
		cp.uiElements.Metal1 = Label("Metal1", res, 37f, 12f, 70f, 24f, "0");
		cp.uiElements.Crystal1 = Label("Crystal1", res, 112f, 12f, 70f, 24f, "0");
		cp.uiElements.Crystal2 = Label("Crystal2", res, 187f, 12f, 70f, 24f, "0");
		cp.uiElements.Crew = Label("Crew", res, 262f, 12f, 70f, 24f, "0");

		// The battle grid's button, with a tooltip; a panel too.
		UnityEngine.UI.Button gridButton = MakeButton("GridButton", root, Screen.width - 60f, 40f, 100f, 30f, "GRID", null);
		gridButton.gameObject.AddComponent<UITooltipHook>().pivotPoint = UITooltipHook.Pivot.BottomRight;
		UITooltipHook hook = gridButton.GetComponent<UITooltipHook>();
		Hover(gridButton.gameObject, hook.OnHoverEnter, hook.OnHoverExit, null);
		Hover(gridButton.gameObject, orders.entersPanel, orders.leavesPanel, null);
		ux.tooltips = new List<CoreUX.TooltipText> {
			new CoreUX.TooltipText { targetObject = gridButton.transform, title = "Battle grid", description = "Shows or hides the tactical grid.", shortcut1 = "", shortcut2 = "" },
		};
		RectTransform tip = UI("Tooltip", root, Screen.width - 160f, 120f, 260f, 90f, typeof(Image), typeof(CanvasGroup), typeof(UIFader));
		tip.GetComponent<Image>().raycastTarget = false;
		tip.GetComponent<CanvasGroup>().alpha = 0f;
		tip.GetComponent<CanvasGroup>().blocksRaycasts = false;
		ux.tooltipUI = new CoreUX.TooltipUI {
			rt = tip, tooltipFader = tip.GetComponent<UIFader>(),
			title = Label("Title", tip, 130f, 75f, 250f, 20f, ""),
			description = Label("Description", tip, 130f, 45f, 250f, 40f, ""),
			shortcut1 = Label("Shortcut1", tip, 65f, 12f, 120f, 20f, ""),
			shortcut2 = Label("Shortcut2", tip, 195f, 12f, 120f, 20f, ""),
			heightDescriptionOnly = 60f, heightShortcut1 = 80f, heightShortcut2 = 90f,
		};

		// The carrier window (hidden until a carrier's orders panel opens it).
		CoreCarrier cc = core.GetComponent<CoreCarrier>();
		RectTransform win = UI("CarrierWindow", root, Screen.width - 160f, 300f, 300f, 260f, typeof(Image), typeof(CanvasGroup), typeof(UIFader));
		// Its fader only fades it: its buttons take clicks while it shows, and the pointer over it is over a panel.
		win.GetComponent<CanvasGroup>().alpha = 0f;
		cc.fader = win.GetComponent<UIFader>();
		Hover(win.gameObject, orders.entersPanel, orders.leavesPanel, null);
		cc.WingGrid = UI("WingGrid", win, 150f, 170f, 280f, 120f, typeof(VerticalLayoutGroup)).gameObject;
		cc.SparesGrid = UI("SparesGrid", win, 150f, 80f, 280f, 40f).gameObject;
		cc.WingRow = p.wingRow;
		cc.iconDocked = Sprite("Docked");
		cc.iconLaunched = Sprite("Launched");
		MakeButton("DockButton", win, 40f, 20f, 64f, 26f, "DOCK", cc.dock);
		MakeButton("LaunchButton", win, 110f, 20f, 64f, 26f, "LAUNCH", cc.launch);
		MakeButton("DockAllButton", win, 180f, 20f, 64f, 26f, "DOCK ALL", cc.dockAll);
		MakeButton("LaunchAllButton", win, 250f, 20f, 64f, 26f, "LAUNCH ALL", cc.launchAll);
		MakeButton("CloseButton", win, 285f, 245f, 24f, 24f, "X", cc.closeWindow);

		ux.icons = new List<CoreUX.Icons>();
		foreach (CoreUX.IconTypes t in System.Enum.GetValues(typeof(CoreUX.IconTypes)))
			ux.icons.Add(new CoreUX.Icons { description = t.ToString(), iconType = t, sprite = Sprite("Order" + t) });
		ux.UIAlertPrefab = p.alert;
	}

	/// <summary>
	/// True when a CanvasGroup above the element has faded it out (alpha 0): a player does not see it.
	/// </summary>
	static bool FadedOut(Component c)
	{
		for (Transform t = c.transform; t != null; t = t.parent) {
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if (g != null && g.alpha <= 0.001f) return true;
			if (g != null && g.ignoreParentGroups) break;
		}
		return false;
	}
}
