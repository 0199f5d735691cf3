/*
 * xUnit facts cover carriers, gates, escort packs, jump points and ship abilities. Each starts
 * scene 1 and drives it with Engine.Run and Engine.Step, simulated clicks and direct changes to
 * the game's fields. ClickAt hovers for a frame, then presses and releases over two more, so every
 * click costs three Steps of game time. Ships are reached through Hub: its things dictionary maps
 * a ship's GameObject to its Thing. A FlotillaShip's shipReal is null while the ship is docked or
 * not yet instanced, and several facts use that as their check for docked. Timings such as 9 s and
 * 18 s count on scene 1's carrier launching its mining wing by itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 14: carriers (Carrier, BayAnimator, CoreCarrier, UIWingRow, CorePlayer). Job 15: gates, escort packs and
// jump points (Gate, ObjPackGen, JumpPoint). Job 16: abilities (Abilities, CoreAbility, CoreAI).
public class CarrierTests
{
	/// <summary>
	/// Shorthand for Core.instance, read afresh on every use.
	/// </summary>
	static Core Hub { get { return Core.instance; } }

	static AAFlotilla.FlotillaShip[] MiningWing(out Carrier carrier)
	{
		// Takes the first Carrier found; First throws if there is none. ToArray copies the wing,
		// so the array keeps both ships even after a destroyed ship leaves the live list, as the
		// last fact checks.
		carrier = Object.FindObjectsOfType(typeof(Carrier)).Cast<Carrier>().First();
		return carrier.wings[0].wing.ToArray();
	}

	/// <summary>
	/// Looks the ship up by its GameObject; while the ship is docked, shipReal is null and this
	/// throws.
	/// </summary>
	static Thing Real(AAFlotilla.FlotillaShip s) { return Hub.things[s.shipReal.gameObject]; }

	static Move.ShipState State(AAFlotilla.FlotillaShip s) { return Real(s).movement.shipState; }

	static void ClickAt(Vector3 screen)
	{
		// Hover for one frame, then one frame down and one up, so the element under the pointer
		// sees it before the press.
		Input.SetMousePosition(screen);
		Engine.Step();
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	// Near the top right corner.
	static void Click(Transform ui)
	{
		Rect r = Box(ui);
		// The point is 10 pixels in from the right and 5 down from the top, which lies inside any
		// element larger than that.
		ClickAt(new Vector3(r.xMax - 10f, r.yMax - 5f, 0f));
	}

	// A UI element's rectangle on the screen.
	static Rect Box(Transform ui)
	{
		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so c[0] and c[2]
		// are opposite corners. The rectangle is in screen pixels for a screen-space overlay
		// canvas.
		Vector3[] c = new Vector3[4];
		((RectTransform)ui).GetWorldCorners(c);
		return new Rect(c[0].x, c[0].y, c[2].x - c[0].x, c[2].y - c[0].y);
	}

	static bool Inside(Rect outer, Rect inner)
	{
		// Edges count as inside, so a row flush with its grid passes.
		return inner.xMin >= outer.xMin && inner.xMax <= outer.xMax && inner.yMin >= outer.yMin && inner.yMax <= outer.yMax;
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so a hidden button ends in a
	/// NullReferenceException here.
	/// </summary>
	static void Click(string name) { Click(GameObject.Find(name).transform); }

	static void ClickShip(Component ship) { ClickAt(Camera.main.WorldToScreenPoint(ship.transform.position)); }

	/// <summary>
	/// GetComponentsInChildren skips inactive rows, so a hidden row is not counted.
	/// </summary>
	static UIWingRow[] Rows() { return Hub.carrier.WingGrid.GetComponentsInChildren<UIWingRow>(); }

	static void SetCargo(AAFlotilla.FlotillaShip s, float cargo)
	{
		// Both fields get the same value, so the total stays equal to its only metal.
		s.shipAttributes.cargoTotal = cargo;
		s.shipAttributes.cargoMetal1 = cargo;
	}

	static Transform ShipPrefab(Thing.HullShapes shape)
	{
		return Hub.flotilla.shipPrefabs.First(p => p.hullShape == shape).ShipRealPrefab;
	}

	// A station in play, to carry the gate or be guarded.
	static GameObject Station()
	{
		// One TCN MilitaryOutpost at (200,0,-200) with no rotation; index 0 is its GameObject.
		return Hub.generateShips(new List<Transform> { ShipPrefab(Thing.HullShapes.MilitaryOutpost) }, 1, new Vector3(200f, 0f, -200f), Quaternion.identity, Mechanics.Factions.TCN)[0];
	}

	static GameObject Point(string name, Transform parent, Vector3 local)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false, the local position that follows puts the point at local
		// under the parent, whatever the parent's pose.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = local;
		return go;
	}

	[Fact]
	public void TheMiningWingLeavesThroughBayZeroAndDocksThroughBayOneFromTheCarrierWindow()
	{
		GameScene.Start(1);
		Engine.Run(9f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		// One at a time through the open launch bay.
		Assert.Equal(Move.ShipState.Launching, State(wing[0]));
		Assert.Equal(Move.ShipState.Docked, State(wing[1]));
		Assert.Equal(Carrier.Bay.State.Open, carrier.bays[0].state);
		Engine.Run(9f);
		Assert.All(wing, s => Assert.Equal(Move.ShipState.Mining, State(s)));
		Assert.Equal(Carrier.Bay.State.Closed, carrier.bays[0].state);

		// The carrier window: a row for the wing leader, with the wing's icons, launched.
		ClickShip(carrier);
		CoreCarrier window = Hub.carrier;
		UIWingRow row = Assert.Single(Rows());
		// The row is keyed by wing[0] and holds the wing's two icons.
		Assert.Equal(wing[0].shipReal.gameObject, row.wingleader);
		Assert.Equal(2, row.wrGrid.childCount);
		Assert.Same(window.iconLaunched, row.wrStatus.sprite);

		SetCargo(wing[0], 200f);
		SetCargo(wing[1], 30f);
		// A row click and then DockButton show the docked icon at once and send wing[1] to dock.
		Click(row.transform);
		Click("DockButton");
		Assert.Same(window.iconDocked, row.wrStatus.sprite);
		Assert.Equal(Move.ShipState.MovingToDock, State(wing[1]));
		// Runs up to 40 one-second spans, stopping early once both ships are docked.
		for (int i = 0; i < 40 && wing.Any(s => s.shipReal != null); i++) Engine.Run(1f);
		Assert.All(wing, s => Assert.Null(s.shipReal));

		// Docked, still listed. Every 3 s a docked ship's cargo goes down by 50 (not below 0) for 7 metal on
		// screen; LAUNCH sends the wing out with what is left.
		ClickShip(carrier);
		row = Assert.Single(Rows());
		Assert.Equal(2, row.wrGrid.childCount);
		Assert.Same(window.iconDocked, row.wrStatus.sprite);
		// As a worked case, wing[1]'s 30 goes to 0 in one tick for 7 metal, and each 50 taken from
		// wing[0]'s 200 adds another 7; with 150 left, the total is 7 × (1 + 1) = 14. After
		// LAUNCH, wing[0] still holds that amount 12 s later, and both ships move more than 1.5 in
		// the next 2 s.
		Engine.Run(3f);
		Assert.Equal(0f, wing[1].shipAttributes.cargoTotal);
		Click(row.transform);
		Click("LaunchButton");
		float left = wing[0].shipAttributes.cargoTotal;
		Assert.Equal((7 * (1 + (200 - left) / 50)).ToString(), Hub.player.uiElements.Metal1.text);
		Assert.Same(window.iconLaunched, row.wrStatus.sprite);
		Engine.Run(12f);
		Assert.All(wing, s => Assert.Equal(Move.ShipState.Mining, State(s)));
		Assert.Equal(left, wing[0].shipAttributes.cargoTotal);
		Vector3[] from = { wing[0].shipReal.position, wing[1].shipReal.position };
		Engine.Run(2f);
		for (int i = 0; i < 2; i++) Assert.True(Vector3.Distance(from[i], wing[i].shipReal.position) > 1.5f);
	}

	[Fact]
	public void TheCarrierWindowsRowsLieInsideItWithTheirIconsSideBySide()
	{
		// At 18 s the wing is out, so the window has its row. The row must lie within the
		// WingGrid, with both icons inside it and the second starting at or right of the first's
		// right edge.
		GameScene.Start(1);
		Engine.Run(18f);
		Carrier carrier;
		MiningWing(out carrier);
		ClickShip(carrier);
		Engine.Step();
		UIWingRow row = Assert.Single(Rows());
		Rect r = Box(row.transform);
		Assert.True(Inside(Box(Hub.carrier.WingGrid.transform), r));
		Rect[] icons = row.wrGrid.Cast<Transform>().Select(Box).ToArray();
		Assert.Equal(2, icons.Length);
		Assert.True(Inside(r, icons[0]) && Inside(r, icons[1]) && icons[1].xMin >= icons[0].xMax);
	}

	[Fact]
	public void DockedCargoIsRefinedEveryThreeSecondsAndTheMiningWingGoesOutWhenEmpty()
	{
		GameScene.Start(1);
		Engine.Run(2f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		// With 80 cargo on the docked wing[1], one tick by 5.5 s takes 50, leaving 30 for metal 7.
		// By 8.5 s the next tick takes the last 30 for metal 14, with both ships still in. By 11.5
		// s the empty wing has launched and the metal stays at 14.
		SetCargo(wing[1], 80f);
		Engine.Run(3.5f);
		Assert.Equal("7", Hub.player.uiElements.Metal1.text);
		Assert.Equal(30f, wing[1].shipAttributes.cargoTotal);
		Engine.Run(3f);
		Assert.Equal("14", Hub.player.uiElements.Metal1.text);
		Assert.Equal(0f, wing[1].shipAttributes.cargoTotal);
		Assert.All(wing, s => Assert.Null(s.shipReal));
		Engine.Run(3f);
		Assert.Equal("14", Hub.player.uiElements.Metal1.text);
		Assert.All(wing, s => Assert.NotNull(s.shipReal));
	}

	[Fact]
	public void LaunchAllSendsOutTheDockedWingsOnceAndDockAllCallsThemInButNotDockWithoutARow()
	{
		GameScene.Start(1);
		Engine.Run(2f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		// With 200 aboard wing[1], the wing is still in at 9.2 s and the window shows no row.
		// LaunchAll launches it at once. 13 s later there are exactly two FrigateSupport1, both
		// mining, and wing[1] holds 100, which is 200 less two ticks of 50.
		SetCargo(wing[1], 200f);
		Engine.Run(7.2f);
		ClickShip(carrier);
		Assert.Empty(Rows());
		Click("LaunchAllButton");
		Assert.All(wing, s => Assert.NotNull(s.shipReal));
		Engine.Run(13f);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().Count(t => t.hullShape == Thing.HullShapes.FrigateSupport1));
		Assert.All(wing, s => Assert.Equal(Move.ShipState.Mining, State(s)));
		Assert.Equal(100f, wing[1].shipAttributes.cargoTotal);

		ClickShip(carrier);
		UIWingRow row = Assert.Single(Rows());
		// DockButton with no row selected changes nothing. DockAllButton docks every wing and
		// leaves the row's selection background as it was.
		Click("DockButton");
		Assert.Same(Hub.carrier.iconLaunched, row.wrStatus.sprite);
		Assert.Equal(Move.ShipState.Mining, State(wing[1]));
		Sprite background = row.selImage.sprite;
		Click("DockAllButton");
		Assert.Same(Hub.carrier.iconDocked, row.wrStatus.sprite);
		Assert.Same(background, row.selImage.sprite);
		Assert.Equal(Move.ShipState.MovingToDock, State(wing[1]));
	}

	[Fact]
	public void AGateLaunchesItsDockedWingOneShipPerDelayWhileItsEventHorizonOpensAndCloses()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		GameObject station = Station();
		Gate gate = station.AddComponent<Gate>();
		gate.EventHorizon = Point("EventHorizon", station.transform, Vector3.zero).transform;
		gate.launchPos = Point("LaunchPos", station.transform, new Vector3(0f, 0f, 3f));
		gate.shipPrefabs = new List<Transform> { ShipPrefab(Thing.HullShapes.CruiserLight1) };
		gate.escortPrefabs = new List<Transform> { ShipPrefab(Thing.HullShapes.FrigateLight1) };
		gate.packs = gate.largePerPack = gate.smallPerPack = 1;
		gate.launchDelay = 1f;
		gate.mentality = Mechanics.Mentality.Guard;

		// 0.9 s after the fields are set, launchList holds the frigate wingman and then the
		// cruiser leader, both docked, and the horizon has opened to a y scale of 50. With
		// launchDelay 1, the wingman launches by 1.9 s and the leader by 2.9 s. A null entry adds
		// no launch.
		Engine.Run(0.9f);
		Assert.Equal(2, gate.launchList.Count);
		Thing wingman = Hub.things[gate.launchList[0]], leader = Hub.things[gate.launchList[1]];
		Assert.Same(leader.gameObject, wingman.formation.wingLeader);
		Assert.Equal(Move.ShipState.Docked, leader.movement.shipState);
		Assert.Equal(50f, gate.EventHorizon.localScale.y);
		Engine.Run(1f);
		Assert.Equal(Move.ShipState.Launching, wingman.movement.shipState);
		Assert.Equal(Move.ShipState.Docked, leader.movement.shipState);
		Engine.Run(1f);
		Assert.Equal(Move.ShipState.Launching, leader.movement.shipState);
		gate.addToLaunch(null);
		Assert.Equal(1, gate.wingsLaunched);

		// Out through the launch point, the horizon shut; the leader guards the gate and they fly off.
		Engine.Run(4f);
		Assert.Equal(0f, gate.EventHorizon.localScale.y);
		Assert.Equal(Move.ShipState.Guarding, leader.movement.shipState);
		Assert.Same(station, leader.movement.currentTarget);
		Assert.True(Vector3.Distance(gate.launchPos.transform.position, wingman.ctransform.position) > 3f);

		// Turned by its angles, one axis at a time.
		gate.rotationY = 45f;
		gate.rotationX = 30f;
		// Each angle reads back as set after the other was changed.
		Assert.Equal(30f, gate.rotationX, 2);
		Assert.Equal(45f, gate.rotationY, 2);
	}

	[Fact]
	public void EscortPacksAppearAroundTheirObjectAndAfterThreeSecondsEachIsAWingGuardingIt()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		GameObject station = Station();
		ObjPackGen gen = station.AddComponent<ObjPackGen>();
		gen.faction = Mechanics.Factions.TCN;
		gen.LargeShips = new List<GameObject> { ShipPrefab(Thing.HullShapes.CruiserLight1).gameObject };
		gen.SmallShips = new List<GameObject> { ShipPrefab(Thing.HullShapes.FrigateLight1).gameObject };
		gen.NumberOfPacks = 2;
		gen.ApproxLargeShipsPerPack = 1;
		gen.ApproxSmallShipsPerPack = 3;
		// The station gets two packs of about one cruiser and three frigates. A second in, every
		// escort is within 400 and nothing guards yet. By 3.5 s the station is guarded by exactly
		// two leaders, and they and their wings account for every escort once. Each leader guards
		// and targets the station. A second later there are still two.
		Engine.Run(1f);
		List<GameObject> escorts = GameObject.FindGameObjectsWithTag("TCN").Where(g => g != station && g.GetComponent<Thing>()).ToList();
		Assert.NotEmpty(escorts);
		Assert.All(escorts, g => Assert.InRange(Vector3.Distance(station.transform.position, g.transform.position), 0f, 400f));
		Assert.Empty(station.GetComponent<Thing>().guardedBy);

		Engine.Run(2.5f);
		List<GameObject> leaders = station.GetComponent<Thing>().guardedBy;
		Assert.Equal(2, leaders.Count);
		Assert.Equal(escorts.Count, leaders.Count + leaders.Sum(l => Hub.things[l].formation.wing.Count));
		foreach (GameObject l in leaders) {
			Thing leader = Hub.things[l];
			Assert.Contains(station, leader.guarding);
			Assert.Same(station, leader.movement.currentTarget);
			Assert.All(leader.formation.wing, w => Assert.Same(l, Hub.things[w].formation.wingLeader));
		}
		Engine.Run(1f);
		Assert.Equal(2, station.GetComponent<Thing>().guardedBy.Count);
	}

	[Fact]
	public void ATCNCarrierPackIsTCNAndLedByItsCarrierWhenNoShipIsSlowerThanAHundred()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		GameObject station = Station();
		// before lists the ships already in play, so the pack can be told apart.
		List<GameObject> before = Hub.things.Keys.ToList();
		ObjPackGen gen = station.AddComponent<ObjPackGen>();
		gen.faction = Mechanics.Factions.TCN;
		gen.Carrier = ShipPrefab(Thing.HullShapes.CruiserLight1).gameObject;
		gen.LargeShips = gen.SmallShips = new List<GameObject> { ShipPrefab(Thing.HullShapes.FrigateLight1).gameObject };
		gen.NumberOfCarrierPacks = gen.ApproxCarriersPerPack = 1;
		gen.ApproxSmallShipsPerPack = 3;
		Engine.Run(1f);
		List<Thing> pack = Hub.things.Values.Where(t => !before.Contains(t.gameObject) && t.faction != Mechanics.Factions.Player).ToList();
		// Every new non-player ship is tagged TCN and on layer 18. With every maxSpeed set to 100,
		// the single guarding leader is the carrier prefab, here a CruiserLight1, and every other
		// pack ship is in its wing.
		Assert.All(pack, t => Assert.True(t.tag == "TCN" && t.gameObject.layer == 18));
		pack.ForEach(t => t.shipAttributes.maxSpeed = 100f);

		Engine.Run(2.5f);
		GameObject leader = Assert.Single(station.GetComponent<Thing>().guardedBy);
		Assert.Equal(Thing.HullShapes.CruiserLight1, Hub.things[leader].hullShape);
		Assert.Equal(pack.Count - 1, Hub.things[leader].formation.wing.Count);
	}

	[Fact]
	public void AJumpPointInstancesAFlotillasShipsPacksThemAtItsWingPointsAndMakesThemAppear()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		AAFlotilla flotilla = new GameObject("Flotilla", typeof(AAFlotilla)).GetComponent<AAFlotilla>();
		flotilla.gameObject.SetActive(false);
		// The flotilla has two wings: a cruiser with a frigate, and a frigate with a frigate.
		foreach (Thing.HullShapes lead in new[] { Thing.HullShapes.CruiserLight1, Thing.HullShapes.FrigateLight1 }) {
			AAFlotilla.FlotillaWing w = new AAFlotilla.FlotillaWing();
			w.wing.Add(Hub.flotilla.getShipConfig(lead));
			w.wing.Add(Hub.flotilla.getShipConfig(Thing.HullShapes.FrigateLight1));
			flotilla.flotillaWingsLive.Add(w);
		}
		JumpPoint jp = new GameObject("JumpPoint").AddComponent<JumpPoint>();
		jp.transform.position = new Vector3(200f, 0f, -200f);
		Transform wings = Point("Wings", jp.transform, Vector3.zero).transform;
		Point("Wing0", wings, new Vector3(0f, 0f, 20f));
		Point("Wing1", wings, new Vector3(40f, 0f, 0f));
		jp.faction = Mechanics.Factions.AIM;
		jp.delay = 0.5f;
		jp.warpInAfterdelay = true;
		jp.setupInstances(flotilla);
		AAFlotilla.FlotillaShip[] ships = flotilla.flotillaWingsLive.SelectMany(w => w.wing).ToArray();
		// With delay 0.5 and warpInAfterdelay, no ship exists at 0.4 s. At 0.6 s every ship stands
		// at the jump point, sharing its FlotillaShip's shipAttributes, outside the simulation. By
		// 1.7 s each wing leader stands on Wings child i with the other ship as its wingman. By
		// 2.0 s all are simulated with state None.
		Engine.Run(0.4f);
		Assert.All(ships, s => Assert.Null(s.shipReal));

		// After the delay, every ship at the jump point with its own attributes, not yet in play.
		Engine.Run(0.2f);
		foreach (AAFlotilla.FlotillaShip s in ships) {
			Assert.Equal(jp.transform.position, s.shipReal.position);
			Assert.Same(s.shipAttributes, Real(s).shipAttributes);
			Assert.False(Real(s).agent.inSimulation);
		}
		// A second later each wing is a pack on its wing point; 0.2 s after that they are in play.
		Engine.Run(1.1f);
		for (int i = 0; i < 2; i++) {
			AAFlotilla.FlotillaWing w = flotilla.flotillaWingsLive[i];
			Assert.Equal(wings.GetChild(i).position, w.wing[0].shipReal.position);
			Assert.Same(w.wing[0].shipReal.gameObject, Real(w.wing[1]).formation.wingLeader);
		}
		Engine.Run(0.3f);
		Assert.All(ships, s => Assert.True(Real(s).agent.inSimulation && State(s) == Move.ShipState.None));
	}

	[Fact]
	public void ALaunchedMiningWingMinesAtTheNearestFieldUntilFullAndItsLeaderDocks()
	{
		GameScene.Start(1);
		Engine.Run(1f);
		// A second field, nearer the carrier than the scene's.
		AsteroidFieldGen far = GameObject.Find("AsteroidField").GetComponent<AsteroidFieldGen>();
		AsteroidFieldGen near = new GameObject("NearField").AddComponent<AsteroidFieldGen>();
		// The single cluster of four asteroids lies within 20 of (60,15,-150).
		near.transform.position = new Vector3(60f, 15f, -150f);
		near.showAsteriods = true;
		near.mediumAsteroid = far.mediumAsteroid;
		near.asteroidField = far.asteroidField;
		near.parentAsteroid = near.transform;
		near.xTheatreMax = near.yTheatreMax = near.zTheatreMax = 20;
		near.xClusterMax = near.yClusterMax = near.zClusterMax = 20f;
		near.numberOfFields = near.clustersPerField = 1;
		near.asteroidsPerCluster = 4;
		Engine.Run(17f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		foreach (AAFlotilla.FlotillaShip s in wing) {
			Assert.Equal(Move.ShipState.Mining, State(s));
			// At 18 s both miners have move points within 10 of the near field rather than the
			// scene's field.
			Assert.InRange(Vector3.Distance(near.transform.position, Real(s).movement.movePoint), 0f, 10f);
		}

		// Nearly full: their shots at the asteroids fill them, and the full leader docks with its wing.
		SetCargo(wing[0], 195f);
		SetCargo(wing[1], 198f);
		// This runs up to 20 one-second spans until wing[1] stops mining. By then wing[1] is
		// heading to dock with 198 to 200, and wing[0] is guarding with exactly 200, its shots
		// having filled it from 195.
		for (int i = 0; i < 20 && State(wing[1]) == Move.ShipState.Mining; i++) Engine.Run(1f);
		Assert.Equal(Move.ShipState.MovingToDock, State(wing[1]));
		Assert.Equal(Move.ShipState.Guarding, State(wing[0]));
		Assert.Equal(200f, wing[0].shipAttributes.cargoTotal);
		Assert.InRange(wing[1].shipAttributes.cargoTotal, 198f, 200f);
	}

	[Fact]
	public void ShortJumpTakesThreeQuartersOfTheEnergyAndWarpsTheShipToItsMovePointButNotWithoutTheEnergy()
	{
		GameScene.Start(1);
		Engine.Run(8f);
		Thing cruiser = Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().First(t => t.hullShape == Thing.HullShapes.CruiserLight1 && t.faction == Mechanics.Factions.Player);
		// At 8 s the player cruiser is selected by a click and ordered to a point (-150,0,60)
		// away, then jumped. Its energy reads 125, and within 0.5 s it is within 1 of the move
		// point with state None.
		ClickShip(cruiser);
		Assert.Same(cruiser.gameObject, Hub.orders.selectedShip);
		Click("MoveButton");
		ClickAt(Camera.main.WorldToScreenPoint(cruiser.ctransform.position + new Vector3(-150f, 0f, 60f)));
		Vector3 point = cruiser.movement.movePoint;
		Assert.Equal(Move.ShipState.Moving, cruiser.movement.shipState);
		Click("JumpButton");
		Assert.Equal(125f, cruiser.shipAttributes.curEnergy, 0);
		Engine.Run(0.5f);
		Assert.InRange(Vector3.Distance(point, cruiser.ctransform.position), 0f, 1f);
		Assert.Equal(Move.ShipState.None, cruiser.movement.shipState);

		// A quarter of the energy left: the next jump is refused and the ship flies on.
		Click("MoveButton");
		ClickAt(Camera.main.WorldToScreenPoint(cruiser.ctransform.position + new Vector3(0f, 0f, 150f)));
		float energy = cruiser.shipAttributes.curEnergy;
		// With that energy the next jump leaves the energy where it was or up to 2 higher. It sets
		// no warpWhenReady, and the ship is still Moving.
		Click("JumpButton");
		Assert.InRange(cruiser.shipAttributes.curEnergy, energy, energy + 2f);
		Assert.False(cruiser.movement.warpWhenReady);
		Engine.Run(0.5f);
		Assert.Equal(Move.ShipState.Moving, cruiser.movement.shipState);
	}

	[Fact]
	public void LaunchAndLaunchAllLeaveAWingThatIsOutAsItIs()
	{
		GameScene.Start(1);
		Engine.Run(18f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		Transform[] out1 = wing.Select(s => s.shipReal).ToArray();
		int ships = Hub.getFactionList(Mechanics.Factions.Player).Count;
		ClickShip(carrier);
		// At 18 s the wing is out. LAUNCH on its row and then LAUNCH ALL keep the same two
		// shipReal transforms, the same player ship count and a single wing leader.
		Click(Assert.Single(Rows()).transform);
		Click("LaunchButton");
		Click("LaunchAllButton");
		Engine.Run(1f);
		Assert.Equal(out1, wing.Select(s => s.shipReal).ToArray());
		Assert.Equal(ships, Hub.getFactionList(Mechanics.Factions.Player).Count);
		Assert.Single(carrier.wingLeaders);
	}

	[Fact]
	public void JumpWithNothingSelectedDoesNothing()
	{
		GameScene.Start(1);
		Engine.Run(8f);
		Assert.Null(Hub.orders.selectedShip);
		// JumpButton with nothing selected reports no error through CCErrorHandler and leaves
		// Time.timeScale at 1.
		Click("JumpButton");
		Assert.False(CCErrorHandler.instance.called);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AFighterBackFromThePoolIsSetUpAsInItsFirstLife()
	{
		GameScene.Start(1);
		Engine.Run(2f);
		Transform prefab = ShipPrefab(Thing.HullShapes.FrigateLight1);
		// The frigate prefab is marked as a fighter, then spawned, stepped and despawned twice.
		// The second spawn returns the same Thing, and its Targeters' m_switchToClosest values
		// match the first life's.
		prefab.GetComponent<Thing>().isFighter = true;
		var ships = new List<Thing>();
		var lives = new List<bool[]>();
		for (int life = 0; life < 2; life++) {
			ships.Add(Hub.things[Hub.generateShips(new List<Transform> { prefab }, 1, new Vector3(0f, 0f, 300f), Quaternion.identity, Mechanics.Factions.AIM)[0]]);
			Engine.Step();
			lives.Add(ships[life].GetComponentsInChildren<Targeter>().Select(t => t.m_switchToClosest).ToArray());
			ships[life].mechanics.despawnShip();
		}
		Assert.Same(ships[0], ships[1]);
		Assert.Equal(lives[0], lives[1]);
	}

	[Fact]
	public void AWingShipDestroyedWhileItsWingmateIsDockedLeavesTheWingmateToLaunch()
	{
		GameScene.Start(1);
		Engine.Run(18f);
		Carrier carrier;
		AAFlotilla.FlotillaShip[] wing = MiningWing(out carrier);
		ClickShip(carrier);
		Click(Assert.Single(Rows()).transform);
		Click("DockButton");
		// This steps up to 2000 frames until one ship's shipReal is null; the other ship is then
		// destroyed with 1e6 damage. There is no error, wings[0] keeps only the docked ship, and
		// LAUNCH sends it mining within 12 s.
		for (int i = 0; i < 2000 && wing.All(s => s.shipReal != null); i++) Engine.Step();
		AAFlotilla.FlotillaShip docked = wing.Single(s => s.shipReal == null);
		Thing other = Real(wing.Single(s => s != docked));
		other.mechanics.takeDamage(1e6f, 1e6f, other.ctransform.position);
		Engine.Step();
		Assert.False(CCErrorHandler.instance.called);
		Assert.Equal(new[] { docked }, carrier.wings[0].wing);
		ClickShip(carrier);
		Click(Assert.Single(Rows()).transform);
		Click("LaunchButton");
		Engine.Run(12f);
		Assert.Equal(Move.ShipState.Mining, State(docked));
	}
}
