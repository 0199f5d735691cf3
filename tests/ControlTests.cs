/*
 * Plays the mission scene through simulated mouse and key input and checks the selection, orders,
 * hot keys and alerts that result. Play starts the mission, clicks OK on the briefing box three
 * times, lets the camera settle and keeps the first three player wing leaders in fields. Click,
 * Drag and Key set one input change per frame, so each press and release falls on its own frame
 * where button-down and button-up checks can see it. Screen, Row and Button turn a ship, its pack
 * row or an order button into a screen point to click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 17-19: box selection and manual targeting, clicks and orders, hot keys.
public class ControlTests
{
	/// <summary>
	/// Set by Play; the one test that skips Play sets core itself.
	/// </summary>
	Core core;
	GameObject cruiser, diamond, carrier;

	// Starts the game and clicks through the briefing until the camera rests on the fleet.
	void Play()
	{
		GameScene.Start(1);
		CanvasGroup box = GameObject.Find("MissionMessage").GetComponent<CanvasGroup>();
		// The loop's step runs one frame per pass, and oks counts only clicks made while the box
		// is fully shown and taking raycasts, so no click lands during a fade.
		for (int oks = 0; oks < 3; Frames(1)) {
			if (box.blocksRaycasts && box.alpha >= 1f) {
				Click(box.transform.Find("OKButton").position);
				oks++;
			}
		}
		Frames(110);
		core = Core.instance;
		// The first three wing leaders in getWLs order are kept as cruiser, diamond and carrier.
		var wls = core.getWLs(Mechanics.Factions.Player);
		cruiser = wls[0].gameObject;
		diamond = wls[1].gameObject;
		carrier = wls[2].gameObject;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step();
	}

	static void Click(Vector2 at, KeyCode held = KeyCode.None)
	{
		Drag(at, at, held);
	}

	/// <summary>
	/// The button goes down one frame after the pointer reaches from, then the pointer moves in
	/// thirds over three frames before release at to; any modifier is held the whole time.
	/// </summary>
	static void Drag(Vector2 from, Vector2 to, KeyCode held = KeyCode.None)
	{
		if (held != KeyCode.None) Input.SetKey(held, true);
		Input.SetMousePosition(from);
		Frames(1);
		Input.SetMouseButton(0, true);
		Frames(1);
		for (int i = 1; i <= 3; i++) {
			Input.SetMousePosition(Vector2.Lerp(from, to, i / 3f));
			Frames(1);
		}
		Input.SetMouseButton(0, false);
		Frames(1);
		if (held != KeyCode.None) Input.SetKey(held, false);
	}

	/// <summary>
	/// The key is down for exactly one frame; the modifier is released before the frame that sees
	/// the key come up.
	/// </summary>
	static void Key(KeyCode k, KeyCode held = KeyCode.None)
	{
		if (held != KeyCode.None) Input.SetKey(held, true);
		Input.SetKey(k, true);
		Frames(1);
		Input.SetKey(k, false);
		if (held != KeyCode.None) Input.SetKey(held, false);
		Frames(1);
	}

	Vector2 Screen(GameObject ship)
	{
		// The ship's target box screen point, which is where a click on the ship goes.
		return core.things[ship].targetbox.screenPoint;
	}

	Vector2 Row(GameObject wl)
	{
		// A point 100 pixels to the right of the pack container's position.
		return core.things[wl].wingIconContainer.transform.position + new Vector3(100f, 0f);
	}

	static Vector2 Button(string name)
	{
		return GameObject.Find("OrdersPanel").transform.Find(name).position;
	}

	// An enemy frigate spawned the way the mission spawns its station.
	GameObject Enemy(Vector3 at)
	{
		BBTimedSpawn spawn = new GameObject("EnemySpawn", typeof(BBTimedSpawn)).GetComponent<BBTimedSpawn>();
		spawn.transform.position = at;
		spawn.toSpawn = GameObject.Find("_AACore").GetComponent<AACore>().shipPrefabs.Find(s => s.hullShape == Thing.HullShapes.FrigateLight1).ShipRealPrefab;
		spawn.faction = Mechanics.Factions.AIM;
		spawn.secondsWait = 0.02f;
		// The spawn waits 0.02 s, so five frames are enough for SUBJECT to hold the spawned
		// frigate.
		Frames(5);
		return spawn.SUBJECT.gameObject;
	}

	[Fact]
	public void ABoxSelectsWingLeadersAndAControlBoxGivesTheSelectedWingsManualTargets()
	{
		Play();
		GameObject enemy = Enemy(new Vector3(-40f, 0f, -40f));
		// From the camera's resting view this box covers the cruiser and the carrier but not the
		// diamond.
		Drag(new Vector2(400f, 250f), new Vector2(900f, 500f));
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.Contains(carrier, core.orders.selectedShips);
		Assert.False(core.orders.isSelectedShip(diamond));

		Vector2 e = Screen(enemy);
		Drag(e - new Vector2(25f, 25f), e + new Vector2(25f, 25f), KeyCode.LeftControl);
		// The cruiser's first wingman gets the target too, so a manual target is applied to whole
		// selected wings.
		foreach (GameObject s in new[] { cruiser, core.things[cruiser].formation.wing[0], carrier }) {
			Mechanics m = core.things[s].mechanics;
			Assert.Equal(new[] { enemy }, m.targetList);
			Assert.True(m.manualTarget && !m.autoTarget && !m.returnFire);
		}
		Assert.DoesNotContain(enemy, core.things[diamond].mechanics.targetList);

		// An enemy held in the box for some frames and then left outside it is no target.
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetMousePosition(e - new Vector2(25f, 25f));
		Frames(1);
		Input.SetMouseButton(0, true);
		// The box ends running from e-25 to e-60, away from the enemy, so only where the box is at
		// release counts; the earlier manual target is cleared as well.
		foreach (float d in new[] { -25f, 25f, 25f, 25f, -60f }) {
			Input.SetMousePosition(e + new Vector2(d, d));
			Frames(1);
		}
		Input.SetMouseButton(0, false);
		Frames(1);
		Input.SetKey(KeyCode.LeftControl, false);
		Assert.Empty(core.things[cruiser].mechanics.targetList);

		// Without a selected ship a Control box targets nothing (and fails nowhere).
		string error = null;
		// Keeps only the message of the last exception logged.
		Application.hostLog = (c, st, t) => { if (t == LogType.Exception) error = c; };
		// A click on empty space clears the selection.
		Click(new Vector2(300f, 650f));
		Assert.Null(core.orders.selectedShip);
		Drag(e - new Vector2(25f, 25f), e + new Vector2(25f, 25f), KeyCode.LeftControl);
		Assert.DoesNotContain(enemy, core.things[diamond].mechanics.targetList);
		Assert.Null(error);

		// No box while the camera flies (backwards here).
		Input.SetKey(KeyCode.S, true);
		// Fifteen frames of S get the camera moving before the drag starts.
		Frames(15);
		Drag(new Vector2(400f, 250f), new Vector2(900f, 500f));
		Input.SetKey(KeyCode.S, false);
		Assert.Null(core.orders.selectedShip);
	}

	[Fact]
	public void AClickOnAShipItsFleetIconOrItsPackRowOpensItsWingLeadersOrdersAndShiftAddsOrRemoves()
	{
		Play();
		Click(new Vector2(300f, 650f));
		Click(Screen(cruiser));
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.True(core.things[cruiser].mechanics.GUIOnMe);

		// A click on a wingman's fleet icon selects its wing leader and replaces the previous
		// selection.
		Click(core.things[core.things[diamond].formation.wing[0]].fleetIcon.transform.position);
		Assert.Equal(diamond, core.orders.selectedShip);
		Assert.False(core.orders.isSelectedShip(cruiser));

		Click(Row(cruiser));
		Assert.Equal(cruiser, core.orders.selectedShip);
		// Shift adds the diamond to the extra selection while the cruiser stays primary; a second
		// Shift click takes it out again.
		Click(Row(diamond), KeyCode.LeftShift);
		Assert.Equal(new[] { diamond }, core.orders.selectedShips);
		Click(Row(diamond), KeyCode.LeftShift);
		Assert.Empty(core.orders.selectedShips);
		Assert.Equal(cruiser, core.orders.selectedShip);

		// A ship bar (UIBBShipIcon) in the fleet panel, wired as the editor wires one.
		GameObject bar = new GameObject("ShipBar", typeof(RectTransform), typeof(Image), typeof(UIBBShipIcon), typeof(EventTrigger));
		bar.transform.SetParent(GameObject.Find("FleetPanel").transform, false);
		((RectTransform)bar.transform).sizeDelta = new Vector2(100f, 30f);
		((RectTransform)bar.transform).anchoredPosition = new Vector2(0f, -20f);
		UIBBShipIcon icon = bar.GetComponent<UIBBShipIcon>();
		icon.setupIcon(core.things[diamond].formation.wing[0]);
		EventTrigger.Entry click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
		// PointerClick is routed to OnClick the same way an editor-set EventTrigger would call it.
		click.callback.AddListener(d => icon.OnClick());
		bar.GetComponent<EventTrigger>().triggers.Add(click);
		// One frame lets the UI lay out the new bar before the click.
		Frames(1);
		Click(bar.transform.position, KeyCode.LeftShift);
		Assert.Equal(new[] { diamond }, core.orders.selectedShips);
		Click(bar.transform.position);
		Assert.Equal(diamond, core.orders.selectedShip);
		Assert.Empty(core.orders.selectedShips);

		// Left Control and a click lock the camera in orbit on the ship.
		Click(Screen(cruiser), KeyCode.LeftControl);
		Assert.True(core.camerawork.isCamLocked);
		Assert.Equal(cruiser, core.orders.selectedShip);
		float before = Vector3.Distance(Camera.main.transform.position, core.things[cruiser].ctransform.position);
		Frames(50);
		// Over 50 frames the locked camera closes in on the cruiser.
		Assert.True(Vector3.Distance(Camera.main.transform.position, core.things[cruiser].ctransform.position) < before);
	}

	[Fact]
	public void OrdersTakeTheirTargetFromTheNextClickAndPackIconsSwitchTheWingsStance()
	{
		Play();
		GameObject enemy = Enemy(new Vector3(-40f, 0f, -40f));
		Move dm = core.things[diamond].movement;
		UIPack pack = core.things[diamond].wingIconContainer;
		Click(Row(diamond));
		Click(Button("GuardButton"));
		Assert.Equal(ABCoreOrders.ActiveOrderInstruction.Guard, core.orders.activeOrderInstruction);
		Click(Screen(cruiser));
		// The click on the cruiser supplies the guard target and clears the pending order.
		Assert.Equal(ABCoreOrders.ActiveOrderInstruction.None, core.orders.activeOrderInstruction);
		Assert.Equal(Move.ShipState.Guarding, dm.shipState);
		Assert.Equal(cruiser, dm.currentTarget);
		Assert.Equal(CoreUX.IconTypes.GuardPassive, pack.icon);

		// The pack icon's stance: a click turns auto-attack on, the next one off.
		Click(pack.stateImage.transform.position);
		Assert.True(dm.autoAttack);
		Assert.Equal(CoreUX.IconTypes.GuardAggressive, pack.icon);
		Click(pack.stateImage.transform.position);
		Assert.False(dm.autoAttack);
		Assert.Equal(CoreUX.IconTypes.GuardPassive, pack.icon);

		// A pending attack takes no friendly: the click selects it, and the next enemy clicked is attacked.
		Click(Row(diamond));
		Click(Button("AttackButton"));
		// The friendly click only selects the cruiser; Attack stays pending and then applies to
		// the newly selected cruiser.
		Click(Screen(cruiser));
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.Equal(ABCoreOrders.ActiveOrderInstruction.Attack, core.orders.activeOrderInstruction);
		Click(Screen(enemy));
		Assert.Equal(ABCoreOrders.ActiveOrderInstruction.None, core.orders.activeOrderInstruction);
		Assert.Equal(enemy, core.things[cruiser].movement.currentTarget);
		Assert.Equal(CoreUX.IconTypes.Attack, core.things[cruiser].wingIconContainer.icon);
		// The diamond keeps guarding the cruiser.
		Assert.Equal(cruiser, dm.currentTarget);

		// A move order: the click in space moves the wing there and starts no box selection.
		Click(Row(diamond));
		Click(Button("MoveButton"));
		Drag(new Vector2(200f, 400f), new Vector2(900f, 600f));
		Assert.Equal(diamond, core.orders.selectedShip);
		Assert.Equal(Move.ShipState.Moving, dm.shipState);
		// The drag in space acts as the move click, so the selection stays on the diamond and the
		// wing's last move point is the order's temporary point.
		Assert.Equal(core.orders.tempMovePoint, dm.movePoints.Last());

		// Left Control and a click on the icon of a wing guarding its carrier docks the wing.
		Key(KeyCode.Alpha2);
		GameObject miner = core.getWLs(Mechanics.Factions.Player)[3].gameObject;
		// Waits up to 400 frames for the fourth wing leader to become available before ordering
		// it.
		for (int i = 0; i < 400 && !core.things[miner].movement.isAvailable(); i++) Frames(1);
		Click(Row(miner));
		Click(Button("GuardButton"));
		Click(Screen(carrier));
		UIPack minerPack = core.things[miner].wingIconContainer;
		Assert.Equal(CoreUX.IconTypes.GuardPassive, minerPack.icon);
		Click(minerPack.stateImage.transform.position, KeyCode.LeftControl);
		Assert.Equal(CoreUX.IconTypes.Docked, minerPack.icon);
		// Docking sends the wing's members toward the dock, not just the leader.
		Assert.Equal(Move.ShipState.MovingToDock, core.things[core.things[miner].formation.wing[0]].movement.shipState);
	}

	[Fact]
	public void TheGridButtonAndAFreeHotBarButtonAreOverAPanelAndKeepTheSelection()
	{
		Play();
		Key(KeyCode.Alpha1);
		RectTransform ring = core.ux.aagrid.wtransform;
		Click(GameObject.Find("GridButton").transform.position);
		// The grid button click leaves the selection alone, and the aagrid ring is shown.
		Assert.True(core.orders.showBattleGrid);
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.True(ring.gameObject.activeSelf);
		// The hot bar button is over a panel, so the click does not clear the selection.
		Click(GameObject.Find("Flotilla2").transform.position);
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.True(core.things[cruiser].mechanics.GUIOnMe && ring.gameObject.activeSelf);
	}

	[Fact]
	public void SpacePausesDotAndCommaSetTheSpeedEscapeOpensTheMenuAndIgnoredInputsDoNothing()
	{
		GameScene.Start(1);
		Frames(150);
		core = Core.instance;
		Text time = core.ux.timeText;
		GameObject fleetPanel = GameObject.Find("FleetPanel");
		Key(KeyCode.Space);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("PAUSED", time.text);
		Key(KeyCode.Space);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("", time.text);

		Key(KeyCode.Period);
		// Each press steps the scale and the text reports it: 1 to 1.25 to 1.75 on the way up.
		Assert.Equal("TIME 125% of NORMAL", time.text);
		Key(KeyCode.Period);
		Assert.Equal(1.75f, Time.timeScale);
		// On the way down 1.75 goes to 1.25, 0.75, 0.5, 0.25 and 0, and stays at 0 on a further
		// press.
		foreach (float expected in new[] { 1.25f, 0.75f, 0.5f, 0.25f, 0f, 0f }) {
			Key(KeyCode.Comma);
			Assert.Equal(expected, Time.timeScale);
		}
		Assert.Equal("TIME 0% of NORMAL", time.text);
		Key(KeyCode.Space);
		// From speed 0, two Space presses bring the scale back to 1.
		Key(KeyCode.Space);
		Assert.Equal(1f, Time.timeScale);

		Key(KeyCode.Escape);
		Assert.True(GameObject.Find("MenuCanvas").transform.Find("ButtonPanel").gameObject.activeSelf);
		Assert.False(fleetPanel.activeSelf);
		Assert.False(Camera.main.GetComponent<SpaceCam>().updateEnabled);
		// The open menu hides the fleet panel, stops camera updates and pauses; Space does nothing
		// while it is open.
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.Space);
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.Escape);
		Assert.False(GameObject.Find("MenuCanvas").transform.Find("ButtonPanel").gameObject.activeSelf);
		Assert.True(fleetPanel.activeSelf && Camera.main.GetComponent<SpaceCam>().updateEnabled);
		// Closing the menu restores the panel, the camera and normal speed.
		Assert.Equal(1f, Time.timeScale);

		Key(KeyCode.BackQuote);
		Assert.False(fleetPanel.activeSelf);
		Key(KeyCode.BackQuote);
		Assert.True(fleetPanel.activeSelf);

		// A script's exception pauses the game and the keys are ignored from then on.
		Debug.LogException(new System.Exception("test"));
		Key(KeyCode.Space);
		Key(KeyCode.Period);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void TabAndTheNumberKeysCycleAndSelectFlotillasAndAPressRepeatedSoonMovesTheCamera()
	{
		Play();
		Key(KeyCode.Tab);
		// Tab starts at the carrier, then steps to the cruiser, whose flotilla also brings the
		// diamond into the extra selection.
		Assert.Equal(carrier, core.orders.selectedShip);
		Key(KeyCode.Tab);
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.Contains(diamond, core.orders.selectedShips);
		Key(KeyCode.Tab, KeyCode.LeftShift);
		Assert.Equal(carrier, core.orders.selectedShip);
		// Control with Tab selects the fourth wing leader on its own.
		Key(KeyCode.Tab, KeyCode.LeftControl);
		Assert.Equal(core.getWLs(Mechanics.Factions.Player)[3].gameObject, core.orders.selectedShip);
		Assert.Empty(core.orders.selectedShips);
		Frames(60);

		Key(KeyCode.Alpha1);
		Assert.Equal(cruiser, core.orders.selectedShip);
		Assert.Contains(diamond, core.orders.selectedShips);
		Frames(20);
		Vector3 view = Camera.main.transform.position;
		Key(KeyCode.Alpha2);
		Assert.Equal(carrier, core.orders.selectedShip);
		Key(KeyCode.Alpha3);
		Assert.Equal(carrier, core.orders.selectedShip);
		Frames(20);
		// Single number presses only change the selection; after 20 frames the camera has not
		// moved.
		Assert.Equal(view, Camera.main.transform.position);
		Key(KeyCode.Alpha1);
		// The same number pressed twice in a row moves the camera.
		Key(KeyCode.Alpha1);
		Frames(20);
		Assert.NotEqual(view, Camera.main.transform.position);

		// With only small wings left, Tab finds no flotilla to select.
		Click(Screen(cruiser), KeyCode.RightControl);
		Click(Screen(carrier), KeyCode.RightControl);
		foreach (GameObject s in core.things[diamond].formation.wing.Append(diamond).ToList()) {
			// Damage far beyond any health destroys the diamond and its whole wing.
			core.things[s].mechanics.takeDamage(1e6f, 1e6f, s.transform.position);
		}
		Frames(20);
		// Two wing leaders are left: Ctrl+Shift+Tab with the counter (3) past them steps back from the end.
		Input.SetKey(KeyCode.LeftControl, true);
		Key(KeyCode.Tab, KeyCode.LeftShift);
		Input.SetKey(KeyCode.LeftControl, false);
		Assert.Equal(core.getWLs(Mechanics.Factions.Player)[1].gameObject, core.orders.selectedShip);
		core.orders.clearSelectedShips();
		Click(new Vector2(300f, 650f));
		Key(KeyCode.Tab);
		// With the selection cleared and only small wings left, Tab selects nothing.
		Assert.Null(core.orders.selectedShip);
	}

	[Fact]
	public void AnOrderShowsItsAlertOnTheWingsThatTakeItAndARepackedWingShowsPack()
	{
		Play();
		GameObject enemy = Enemy(new Vector3(-40f, 0f, -40f));
		UIAlert alert = core.things[diamond].tacticalAlertIcon;
		Click(Row(diamond));
		Click(Button("MoveButton"));
		Click(new Vector2(200f, 400f));
		// The move order turns the diamond's alert icon on with the Move sprite, and the attack
		// order switches it to Target.
		Assert.True(alert.image.enabled);
		Assert.Equal(alert.Move, alert.image.sprite);
		Click(Button("AttackButton"));
		Click(Screen(enemy));
		Assert.Equal(alert.Target, alert.image.sprite);
		Thing wingman = core.things[core.things[diamond].formation.wing[0]];
		wingman.mechanics.takeDamage(1e6f, 1e6f, wingman.transform.position);
		Frames(1);
		// Losing a wingman switches the alert to Pack on the very next frame.
		Assert.Equal(alert.Pack, alert.image.sprite);
	}
}
