/*
 * Plays the menu in scene 0 and the "hold the station" mission in scene 1 through the test engine,
 * asserting on texts on screen, UI state, camera placement and the wave countdown. Each test
 * starts its own scene with Begin, then mixes fixed Engine.Run spans with Wait loops that stop
 * early once a condition holds. Click, ClickOK and Shows turn UI actions and on-screen text into
 * one-line steps. AssertCameraAt checks a position offset from the target and a view aimed at it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 and 2: the menu and scene flow (AACoreMenu, CCMusicManager, UIMessageBox) and the "hold the station"
// mission (AAGameController, AAJumpPoint, BBTimedSpawn).
public class MenuMissionTests
{
	// Over it, press, release (following it if it moves).
	static void Click(GameObject go)
	{
		for (int i = 0; i < 3; i++) {
			Input.SetMousePosition(go.transform.position);
			// i == 1 gives the pattern up, down, up, so the UI sees a press on the second step and
			// a release on the third.
			Input.SetMouseButton(0, i == 1);
			Engine.Step();
		}
	}

	static void ClickOK(string box)
	{
		Click(GameObject.Find(box).transform.Find("OKButton").gameObject);
	}

	static bool Shows(string start)
	{
		// A prefix match, so a message still being typed out counts once its opening has appeared.
		return GameScene.TextsOnScreen().Any(t => t.StartsWith(start));
	}

	// The pointer rests mid-screen (at the corner SpaceCamMouse would scroll the camera).
	static void Begin(int scene)
	{
		GameScene.Start(scene);
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
	}

	// Waits at 10 frames a second (only timers run meanwhile), at most the seconds, until the condition holds.
	static void Wait(float seconds, System.Func<bool> until = null)
	{
		Engine.FrameStep = 0.1f;
		// The condition is checked before each step, up to seconds × 10 steps (Wait(30f) is at
		// most 300). The finally restores 0.02 s frames even if the condition or a step throws.
		try { for (int i = 0; i < seconds * 10 && (until == null || !until()); i++) Engine.Step(); } finally { Engine.FrameStep = 0.02f; }
	}

	static void AssertCameraAt(Transform target, float up, float back)
	{
		// A negative back places the camera ahead of the target: (90, -185) sits 90 up and 185
		// forward. Both checks allow 2 units and 2 degrees.
		Vector3 at = target.position + target.up * up - target.forward * back;
		Transform cam = Camera.main.transform;
		Assert.True(Vector3.Distance(cam.position, at) < 2f, "camera at " + cam.position + ", not " + at);
		Assert.True(Vector3.Angle(cam.forward, target.position - cam.position) < 2f);
	}

	[Fact]
	public void SlidesAdvanceAndStartLoadsTheGameAsTheBarFills()
	{
		Begin(0);
		Engine.Run(1f);
		Assert.True(Shows("A space strategy"));
		Engine.Run(3f);
		Assert.True(Shows("Command your fleet") && !Shows("A space strategy"));
		Engine.Run(3f);
		Assert.True(Shows("Thank you for playing"));
		Engine.Run(3f);
		// Slides change every three seconds; after the third, no slide text remains.
		Assert.False(Shows("Thank you for playing"));

		Click(GameObject.Find("StartButton"));
		Engine.Run(1.5f);
		Assert.True(Shows("Please note that this game is in alpha"));
		// OK stays locked until the message is typed out.
		ClickOK("AlphaMessage");
		Engine.Run(1f);
		Assert.True(Shows("Please note"));
		Engine.Run(3f);
		ClickOK("AlphaMessage");

		AACoreMenu menu = Object.FindObjectOfType<AACoreMenu>();
		var fills = new List<float>();
		// Up to 200 steps while scene 0 is loaded, recording the bar's fill only while its
		// background is visible.
		for (int i = 0; i < 200 && Application.loadedLevel == 0; i++) {
			if (menu.LoadingBarBackground.gameObject.activeSelf) fills.Add(menu.LoadingBar.fillAmount);
			Engine.Step();
		}
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0f, menu.buttonPanel.alpha);
		Assert.True(menu.Fader.alpha > 0.9f);
		Assert.True(fills[0] < 0.5f, "the bar starts at " + fills[0]);
		Assert.Equal(1f, fills.Last());
		// The fill starts below half, ends full and never goes down between frames.
		Assert.All(fills.Zip(fills.Skip(1)), p => Assert.True(p.Second >= p.First));
		Assert.NotNull(GameObject.Find("_GameController"));
	}

	[Fact]
	public void MuteTutorialsAndQuitAfterTheSlides()
	{
		Begin(0);
		// Ten seconds gets past all three slides.
		Engine.Run(10f);
		AudioSource music = CCMusicManager.instance.MusicPlayer;
		Assert.True(music.isPlaying);
		Click(GameObject.Find("MuteButton"));
		Assert.False(music.isPlaying);
		Assert.True(GameObject.Find("MuteButton").transform.Find("Check").gameObject.activeSelf);
		Click(GameObject.Find("MuteButton"));
		Assert.True(music.isPlaying);

		Click(GameObject.Find("TutorialButton"));
		Engine.Run(2f);
		Assert.True(Shows("Note that selecting the tutorial links"));
		Engine.Run(3f);
		ClickOK("TutorialMessage");
		Engine.Run(1f);
		Assert.False(Shows("Note that selecting"));

		// Quit runs the slides from the second, then fades out and quits.
		Click(GameObject.Find("QuitButton"));
		Engine.Run(0.1f);
		Assert.True(Shows("Command your fleet"));
		Engine.Run(3f);
		Assert.True(Shows("Thank you for playing"));
		// The slides have run but the fade-out has not finished; the quit comes within five more
		// seconds.
		Assert.False(Engine.quitRequested);
		Engine.Run(5f);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void AMessageThatReplacesALockedOneStillTypingLeavesItsButtonsFree()
	{
		Begin(0);
		UIMessageBox box = Object.FindObjectOfType<AACoreMenu>().tutorialMessage;
		box.show("Locked until typed out.", null, true);
		Engine.Run(1.5f);
		// The first message locks its buttons until it is typed out.
		Assert.False(box.buttons[0].interactable);
		box.show("Free at once.", null);
		Wait(6f);
		Assert.True(Shows("Free at once."));
		// The replacing message leaves every button usable after six seconds, so the earlier lock
		// does not carry over.
		Assert.All(box.buttons, b => Assert.True(b.interactable));
	}

	[Fact]
	public void RestartFromTheEscapeMenuReloadsTheGame()
	{
		Begin(1);
		Engine.Run(3f);
		AAGameController first = Object.FindObjectOfType<AAGameController>();
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		// Press and release on separate steps give one Escape press.
		Engine.Step();
		AACoreMenu menu = Object.FindObjectOfType<AACoreMenu>();
		Assert.True(menu.buttonPanel.gameObject.activeInHierarchy);
		Assert.Equal("RESTART", menu.startButtonText.text);
		// The Escape menu locks its RESTART button (ShowMenu); what the button calls is run as it would.
		Assert.False(menu.startButton.interactable);
		menu.startButton.onClick.Invoke();
		// Up to 200 steps until a different controller exists, meaning scene 1 was loaded again.
		for (int i = 0; i < 200 && Object.FindObjectOfType<AAGameController>() == first; i++) Engine.Step();
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Object.FindObjectOfType<AAGameController>());
		Assert.NotEqual(first, Object.FindObjectOfType<AAGameController>());
	}

	[Fact]
	public void BriefingStagesFollowOkClicksWithTheCameraMovesThenTheWaveCountdown()
	{
		Begin(1);
		Engine.Run(2.6f);
		Core core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		AAGameController gc = Object.FindObjectOfType<AAGameController>();
		Thing station = core.things[gc.Stage1Prop.gameObject];
		Assert.Equal(Thing.HullShapes.MilitaryOutpost, station.hullShape);
		Assert.Equal(Mechanics.Factions.TCN, station.faction);
		Assert.Equal(GameScene.StationPosition, station.transform.position);
		// The countdown shows HELD until the briefing ends.
		Assert.Equal("Incoming ETA: HELD", gc.secondsCounting.text);

		Engine.Run(3.4f);
		Assert.True(Shows("You are responding to a distress call."));
		AssertCameraAt(gc.Stage1Prop, 30, 55);

		ClickOK("MissionMessage");
		Engine.Run(4f);
		Assert.True(Shows("The enemies vector of approach"));
		Assert.False(Shows("You are responding"));
		// The second stage frames the first jump point from in front, per the negative back
		// offset.
		AssertCameraAt(gc.spawnPoints[0].transform, 90, -185);

		ClickOK("MissionMessage");
		Engine.Run(4f);
		Assert.True(Shows("\r\nMISSION: Hold the station"));
		AAFlotilla alpha = Object.FindObjectsOfType<AAFlotilla>().First(f => f.flotillaSymbol == "α");
		Transform leader = alpha.flotillaLeader.shipReal;
		Assert.Equal(alpha, GameObject.Find("_AACore").GetComponent<AACore>().shipTargetScript);
		Assert.Equal(leader.gameObject, core.orders.selectedShip);
		// The third stage targets flotilla α, selects its leader ship and frames it.
		AssertCameraAt(leader, 40, 80);
		Assert.Equal("Incoming ETA: HELD", gc.secondsCounting.text);

		ClickOK("MissionMessage");
		Engine.Run(1.9f);
		Assert.False(Shows("\r\nMISSION"));
		Assert.Equal("Wave 1 Incoming ETA: 19s", gc.secondsCounting.text);
		Engine.Run(1f);
		// The countdown starts at 19 s once the last OK is given and drops one per second of game
		// time.
		Assert.Equal("Wave 1 Incoming ETA: 18s", gc.secondsCounting.text);
		Assert.True(gc.spawnPoints[0].Arrow.gameObject.activeSelf);
	}

	[Fact]
	public void WavesComeFromTheMarkedJumpPointTheNextWhenClearAndTheStationsLossEndsIt()
	{
		Begin(1);
		Engine.Run(3.3f);
		for (int i = 0; i < 3; i++) {
			ClickOK("MissionMessage");
			Engine.Run(1.6f);
		}
		AAGameController gc = Object.FindObjectOfType<AAGameController>();
		AAJumpPoint east = gc.spawnPoints[0];
		// Waits in 0.1 s frames until one second remains; no enemy may appear before then.
		Wait(30f, () => gc.secondsCounting.text == "Wave 1 Incoming ETA: 1s");
		Assert.Empty(Object.FindObjectsOfType<AAFlotilla>().Where(f => f.faction == Mechanics.Factions.AIM));
		Engine.Run(1.8f);
		Assert.Equal("", gc.secondsCounting.text);
		Assert.False(east.Arrow.gameObject.activeSelf);
		AAFlotilla enemy = Object.FindObjectsOfType<AAFlotilla>().Single(f => f.faction == Mechanics.Factions.AIM);
		Assert.Equal(east.traffic[0], enemy.jumpPoint);
		// The wave comes through the east point's first traffic entry, which counts it as one
		// flotilla.
		Assert.Equal(1, east.traffic[0].curNumberOfFlotillas);
		List<Thing> ships = enemy.ships.Select(s => s.GetComponent<Thing>()).ToList();
		Assert.Equal(3, ships.Count);
		Assert.All(ships, s => Assert.True(Vector3.Distance(s.transform.position, east.transform.position) < 100f));
		// A wing ship that warps in while its speed is reversed (its waypoint behind it) still heads in with the wave.
		Thing wingman = ships.First(s => s.formation.wingLeader != null && s.formation.wingLeader != s.gameObject);
		Vector3 stationAt = gc.Stage1Prop.transform.position;
		// Taken out of the simulation with a reversed half speed, so only the ship's own steering
		// can bring it closer.
		wingman.agent.inSimulation = false;
		wingman.agent.maxSpeed = -wingman.shipAttributes.maxSpeed / 2f;
		wingman.fx.Appear();
		float far = Vector3.Distance(wingman.transform.position, stationAt);
		Wait(6f);
		Assert.True(Vector3.Distance(wingman.transform.position, stationAt) < far);

		// No next wave while an enemy flotilla remains.
		Wait(3.5f);
		Assert.Equal("", gc.secondsCounting.text);
		// Kills the whole wave; 4.2 s later its flotilla is gone and the next countdown runs from
		// one marked jump point.
		foreach (Thing s in ships) s.mechanics.takeDamage(1e6f, 1e6f, s.transform.position);
		Engine.Run(4.2f);
		Assert.False(enemy);
		Assert.Equal(0, east.traffic[0].curNumberOfFlotillas);
		Assert.StartsWith("Wave 2 Incoming ETA: ", gc.secondsCounting.text);
		Assert.Single(gc.spawnPoints, jp => jp.Arrow.gameObject.activeSelf);
		// Ships back in the pool run no attack checks; the next wave's leader, handed back from it, attacks the station.
		Assert.All(ships, s => Assert.False(s.movement.autoAttack));
		AAFlotilla next = null;
		// Waits up to 70 s for an AIM flotilla whose leader ship exists; that leader is one of the
		// pooled ships from the first wave.
		Wait(70f, () => (next = Object.FindObjectsOfType<AAFlotilla>().SingleOrDefault(f => f.faction == Mechanics.Factions.AIM && f.flotillaLeader?.shipReal != null)) != null);
		Thing leader = next.flotillaLeader.shipReal.GetComponent<Thing>();
		Assert.Contains(leader, ships);
		Thing station = gc.Stage1Prop.GetComponent<Thing>();
		Wait(30f, () => leader.movement.currentTarget == station.gameObject && leader.movement.shipState != Move.ShipState.None);
		Assert.Equal(station.gameObject, leader.movement.currentTarget);
		Assert.NotEqual(Move.ShipState.None, leader.movement.shipState);
		// Destroying the station ends the mission; after OK the menu slides return.
		station.mechanics.takeDamage(1e6f, 1e6f, station.transform.position);
		Wait(5f);
		Assert.True(Shows("Nova station has been destroyed!"));
		ClickOK("MissionMessage");
		Engine.Run(1f);
		Assert.False(Shows("Nova station"));
		Assert.True(Shows("Command your fleet"));
	}
}
