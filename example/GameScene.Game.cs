// The start's scene: scene 0 (the menu) and scene 1 (the game: the hub objects, the camera, the canvases, the planets,
// the jump points, the asteroid field, the player's fleet and the "hold the station" mission).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEditor.Events;

public static partial class GameScene
{
	// Where things are (world units).
	// The station stands off the origin: a ship's agent takes a zero target position for none (AIAgent).
	public static readonly Vector3 StationPosition = new Vector3(0f, 0f, 20f);
	public static readonly Vector3 PlanetPosition = new Vector3(0f, -60f, 600f);
	public static readonly Vector3 MoonPosition = new Vector3(1600f, -60f, 1600f);
	public static readonly Vector3 PlayerStart = new Vector3(0f, 0f, -90f);
	public static readonly Vector3 AsteroidsPosition = new Vector3(-300f, 0f, -300f);
	public static readonly Vector3[] JumpPointPositions = { new Vector3(450f, 0f, 100f), new Vector3(-450f, 0f, 100f), new Vector3(0f, 0f, 500f) };

	// ---- scene 0: the menu ----

	static void BuildMenuScene()
	{
		MakePools();
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		Make("_Music", null, typeof(CCMusicManager));
		// The message boxes' Quit reaches the menu through Core.
		Make("_CoreScripts", null, typeof(Core));
		Make("EventSystem", null, typeof(EventSystem));
		Canvas messages = MakeCanvas("MessageCanvas", 10);
		MakeMenu(false, cam.transform, messages);
	}

	// ---- scene 1: the game ----

	static void BuildGameScene()
	{
		MakePools();
		Prefabs p = MakePrefabs();

		Make("_Audio", null, typeof(F3DAudioController));
		Make("_Music", null, typeof(CCMusicManager));
		Make("EventSystem", null, typeof(EventSystem));

		// The canvases: tactical icons (child 0 of BBCanvas) and alerts, flotilla icons, target boxes, the game's
		// panels, and the message boxes over everything.
		Canvas bb = MakeCanvas("BBCanvas", 1);
		bb.gameObject.AddComponent<CanvasGroup>();
		Stretch("TacticalIcons", bb.transform);
		Canvas icons = MakeCanvas("UIIcons", 2);
		MakeCanvas("UITargetBoxes", 0);
		Canvas ui = MakeCanvas("GameUI", 3);
		Canvas messages = MakeCanvas("MessageCanvas", 10);

		// Cameras: the main camera with SpaceCam and its handlers; the planet, background and warp cameras.
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(SpaceCam),
			typeof(AttachHandler), typeof(FlightHandler), typeof(OrbitHandler), typeof(TrackHandler), typeof(TransitionHandler),
			typeof(SpaceCamKeys), typeof(SpaceCamMouse), typeof(SpaceCamShake), typeof(ABLineMaker));
		cam.tag = "MainCamera";
		cam.transform.position = StationPosition + new Vector3(0f, 80f, -320f);
		cam.transform.LookAt(StationPosition);
		Camera main = cam.GetComponent<Camera>();
		main.farClipPlane = 5000f;
		main.cullingMask = ~(1 << LayerBackground);
		cam.GetComponent<SpaceCam>().TrackTimeInternal = true;
		Camera planetCam = BackgroundCamera("PlanetCamera", -1f);
		Camera backgroundCam = BackgroundCamera("BackgroundCamera", -2f);
		Camera warpCam = BackgroundCamera("WarpCamera", 2f);
		GameObject warpTunnel = Make("WarpTunnel", null);
		GameObject starDust = Make("StarDust", null);
		GameObject sun = Make("Sun", null, new Vector3(-3000f, 800f, 0f), typeof(Light));

		GameObject battleGrid = Make("BattleGrid", null, StationPosition, typeof(GFRectGrid));

		// The hub and its sub-systems.
		GameObject cs = Make("_CoreScripts", null, typeof(Core), typeof(CoreIO), typeof(CoreUX), typeof(CoreFX), typeof(CoreAI),
			typeof(CoreCamera), typeof(CorePlayer), typeof(CoreCarrier), typeof(CoreAbility), typeof(ABCoreOrders),
			typeof(AISimulator), typeof(selectionBox));
		Core core = cs.GetComponent<Core>();
		core.normalLine = p.line;
		core.turretPrefabs = new List<Transform> { p.laserMedium, p.cannonSmall, p.flak };
		core.missileTypes = new List<Core.MissileType> {
			new Core.MissileType { prefab = p.missile, hDamage = 60, sDamage = 40, minRange = 30f, maxRange = 400f, velocity = 60f, torque = 3f, lifeTime = 10f,
				TargetHullType = new List<Thing.HullTypes> { Thing.HullTypes.Large, Thing.HullTypes.Capital, Thing.HullTypes.Station } },
		};
		core._WingUIRow = p.packRow;
		core.factionLists = new List<Core.FactionList> {
			Faction(Mechanics.Factions.Player, Mechanics.Factions.AIM),
			Faction(Mechanics.Factions.AIM, Mechanics.Factions.Player, Mechanics.Factions.TCN),
			Faction(Mechanics.Factions.TCN, Mechanics.Factions.AIM),
		};
		CoreFX fx = cs.GetComponent<CoreFX>();
		fx.burnOut = p.burnOut;
		fx.shipExplosions = p.shipExplosions;
		fx.bigExplosion = p.bigExplosion;
		fx.warpInCruiser = p.warpInCruiser;
		fx.warpInCapital = p.warpInCapital;
		fx.hullHits = p.hullHits;
		fx.shieldHits = p.shieldHits;
		fx.asteroidDustSmall = p.asteroidDustSmall;
		fx.asteroidDustLarge = p.asteroidDust;
		fx.asteroidDustCloud = p.asteroidDust;
		CoreCamera cc = cs.GetComponent<CoreCamera>();
		cc.main = main;
		cc.planetCam = planetCam;
		CoreUX ux = cs.GetComponent<CoreUX>();
		ux.grid = battleGrid.GetComponent<GFRectGrid>();
		ux.IconCanvas = bb;
		selectionBox sb = cs.GetComponent<selectionBox>();
		sb.lineMaterial = p.line;
		sb.lineColour = core.playerColour;
		sb.hostileColour = core.enemyColour;

		// A script's exception pauses the game and shows in this box.
		Make("_ErrorHandler", null, typeof(CCErrorHandler)).GetComponent<CCErrorHandler>().MessageBox =
			MessageBox("ErrorMessage", messages.transform, "ERROR", true);

		// The astrometrics hub, its shared prefabs and the player.
		GameObject aa = Make("_AACore", null, typeof(AACore), typeof(AAPrefabs), typeof(AAPlayer));
		AACore aacore = aa.GetComponent<AACore>();
		AAPrefabs aap = aa.GetComponent<AAPrefabs>();
		aap.holoBlue = p.holoBlue;
		aap.holoRed = p.holoRed;
		aap.holoGreen = p.holoGreen;
		aap.holoYellow = p.holoYellow;
		aap.movePoint = p.movePoint;
		aacore.prefabs = aap;
		aacore.blankFlotillaPrefab = p.flotilla;
		aacore.FlotillaPrefab = p.trafficFlotilla;
		aacore.generateNoOfFlotillas = 0;
		aacore.Sun = sun.transform;
		aacore.PlanetGridPrefab = p.planetGrid;
		aacore.flotillaIcons = new List<AACore.FIcon>();
		foreach (AACore.ShipIcons s in System.Enum.GetValues(typeof(AACore.ShipIcons)))
			aacore.flotillaIcons.Add(new AACore.FIcon { shipClass = s, flotillaIcon = p.flotillaIcon, shipIcon = p.shipIcon, tacticalIcon = p.tacticalIcon });
		aacore.shipPrefabs = new List<AAFlotilla.FlotillaShip>();
		foreach (KeyValuePair<Thing.HullShapes, Transform> s in p.ships) {
			aacore.shipPrefabs.Add(new AAFlotilla.FlotillaShip { hullShape = s.Key, ShipRealPrefab = s.Value, ShipFakePrefab = p.fakes[s.Key],
				_shipIcon = s.Value.GetComponent<Thing>().shipClass });
		}
		aacore.wingFormationPrefabs = new List<AACore.WingFormationPrefab>();
		foreach (KeyValuePair<AACore.WingFormation, Transform> w in p.wingFormations)
			aacore.wingFormationPrefabs.Add(new AACore.WingFormationPrefab { wingFormation = w.Key, wingFormationPrefab = w.Value });
		aacore.uiColour = new Color32(200, 220, 255, 255);
		aacore.playerColour = core.playerColour;
		aacore.neutralColour = new Color32(200, 200, 200, 255);
		aacore.friendlyColour = core.friendlyColour;
		aacore.hostileColour = core.enemyColour;
		aacore.solidLineMaterial = p.line;
		aacore.dashedLineMaterial = p.line;
		aacore.glowLineMaterial = p.line;
		aacore.AAMainCamera = main;
		aacore.BBMainCamera = main;
		aacore.AABackgroundCamera = backgroundCam;
		aacore.BBBackgroundCamera = backgroundCam;
		aacore.AACanvas = icons.gameObject;
		aacore.BBCanvas = bb.gameObject;
		aacore.AASpacecam = cam.GetComponent<SpaceCam>();
		aacore.AAWarpTunnel = warpTunnel.transform;
		aacore.AAWarpCamera = warpCam;
		aacore.TunnelAnimation = warpTunnel.transform;
		aacore.AAStarDustAnimation = starDust.transform;
		aacore.AABBTransitionAnimation = warpTunnel.transform;

		// Planets: the station's planet (its grid is the battle grid) and a moon.
		AAPlanet planet = Planet("Nova", PlanetPosition, AAPlanet.GravityWellSize.Medium, 150f, p);
		Planet("Nova Moon", MoonPosition, AAPlanet.GravityWellSize.Small, 40f, p);
		aacore.TARGET_PLANET = planet;

		// The player's fleet, near the station.
		AAPlayer player = aa.GetComponent<AAPlayer>();
		player.faction = Mechanics.Factions.Player;
		// Mining: the wings a carrier carries launch to mine (combat ships take no orders from it: the player gives them).
		player.mentality = Mechanics.Mentality.Mining;
		player.isPlayer = true;
		player.StartingPlanet = planet.transform;
		player.StartingLocation = Make("PlayerStart", null, PlayerStart).transform;
		player.Fleet = new List<AAPlayer.FleetFlotillaConfig> {
			Flotilla(AAPlayer.FlotillaName.Alpha,
				Wing(AACore.WingFormation.Arrow, Thing.HullShapes.CruiserLight1, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1),
				Wing(AACore.WingFormation.Diamond, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1)),
			// The carrier and its mining wing (carried, so docked until the carrier launches it).
			Flotilla(AAPlayer.FlotillaName.Beta,
				Carrier(Thing.HullShapes.CapitalCarrier, AAFlotilla.FlotillaCarrierID.One),
				Carried(AAFlotilla.FlotillaCarrierID.One, Thing.HullShapes.FrigateSupport1, Thing.HullShapes.FrigateSupport1)),
		};

		// Asteroids: the field the mining wings mine, and the astrometrics clusters.
		AsteroidFieldGen field = Make("AsteroidField", null, AsteroidsPosition, typeof(AsteroidFieldGen)).GetComponent<AsteroidFieldGen>();
		field.showAsteriods = true;
		field.mediumAsteroid = p.asteroid;
		field.asteroidField = p.asteroidCluster;
		field.parentAsteroid = field.transform;
		field.xTheatreMax = 100; field.yTheatreMax = 20; field.zTheatreMax = 100;
		field.xClusterMax = 40f; field.yClusterMax = 10f; field.zClusterMax = 40f;
		field.numberOfFields = 1; field.clustersPerField = 2; field.asteroidsPerCluster = 4;
		field.clustersMinimumDistance = 20; field.asteroidsMinimumDistance = 50;
		AAAsteroidFieldGenerator clusters = Make("AsteroidClusters", null, AsteroidsPosition, typeof(AAAsteroidFieldGenerator)).GetComponent<AAAsteroidFieldGenerator>();
		clusters.showAsteriods = true;
		clusters.showOnLayer = AAAsteroidFieldGenerator.Layer.ShowInAstrometics;
		clusters.mediumAsteroid = p.aaAsteroid;
		clusters.xTheatreMax = 200; clusters.yTheatreMax = 40; clusters.zTheatreMax = 200;
		clusters.xClusterMax = 50f; clusters.yClusterMax = 10f; clusters.zClusterMax = 50f;
		clusters.numberOfFields = 1; clusters.clustersPerField = 3; clusters.asteroidsPerCluster = 4;
		clusters.parentAsteroid = clusters.transform;
		aacore.afgs = new List<AAAsteroidFieldGenerator> { clusters };

		// The mission: the station (spawned soon after the start), the jump points the waves come from, the
		// briefing box, the wave text and the station's bar.
		BBTimedSpawn stage1 = Make("Stage1Spawn", null, StationPosition, typeof(BBTimedSpawn)).GetComponent<BBTimedSpawn>();
		stage1.toSpawn = p.ships[Thing.HullShapes.MilitaryOutpost];
		stage1.secondsWait = 0.5f;
		stage1.faction = Mechanics.Factions.TCN;
		AAGameController controller = Make("_GameController", null, typeof(AAGameController)).GetComponent<AAGameController>();
		controller.messageBox = MessageBox("MissionMessage", messages.transform, "MISSION", false);
		controller.secondsBetweenSpawn = 20;
		controller.Stage1Spawn = stage1;
		controller.spawnPoints = new List<AAJumpPoint>();
		string[] jpNames = { "East", "West", "North" };
		for (int i = 0; i < JumpPointPositions.Length; i++) controller.spawnPoints.Add(JumpPoint("JumpPoint" + jpNames[i], JumpPointPositions[i]));

		MakeGameUI(ui, core, player, controller, p);
		MakeOrdersPanel(ui, cs.GetComponent<ABCoreOrders>());
		MakeMenu(true, cam.transform, messages);
	}

	static Camera BackgroundCamera(string name, float depth)
	{
		Camera c = Make(name, null, typeof(Camera)).GetComponent<Camera>();
		c.depth = depth;
		c.cullingMask = 1 << LayerBackground;
		return c;
	}

	static Core.FactionList Faction(Mechanics.Factions faction, params Mechanics.Factions[] enemies)
	{
		return new Core.FactionList { faction = faction, enemies = new List<Mechanics.Factions>(enemies) };
	}

	static AAPlanet Planet(string name, Vector3 position, AAPlanet.GravityWellSize size, float radius, Prefabs p)
	{
		GameObject go = Make(name, null, position, typeof(AAPlanet));
		Body(go, Vector3.one * radius * 2f, p.hullUPN);
		AAPlanet planet = go.GetComponent<AAPlanet>();
		planet.gravityWellSize = size;
		planet.orbitalType = AAPlanet.OrbitalType.Planet;
		planet.minCamDistance = radius * 1.5f;
		planet.maxCamDistance = radius * 6f;
		return planet;
	}

	/// <summary>
	/// A jump point: its traffic generator sends one enemy flotilla at a time (picked from two kinds) when the
	/// mission calls a wave; its arrow (on a flat canvas) marks where the next wave comes from.
	/// </summary>
	static AAJumpPoint JumpPoint(string name, Vector3 position)
	{
		GameObject go = Make(name, null, position, typeof(AAJumpPoint));
		AAJumpPoint jp = go.GetComponent<AAJumpPoint>();
		jp.jumpPointRange = 60f;
		GameObject canvas = Make("ArrowCanvas", go.transform, typeof(RectTransform), typeof(Canvas));
		canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		canvas.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		jp.Arrow = Img("Arrow", canvas.transform, 0f, 0f, 30f, 30f);
		jp.Arrow.color = new Color32(211, 60, 50, 255);
		jp.Arrow.gameObject.SetActive(false);
		jp.traffic = new List<AAJumpPoint.TrafficGenerator> {
			new AAJumpPoint.TrafficGenerator {
				maxAllowedFlotillas = 1, faction = Mechanics.Factions.AIM, mentality = Mechanics.Mentality.Attack, spawnPause = 5f,
				PossibleFlotillas = new List<AAPlayer.FleetFlotillaConfig> {
					Flotilla(AAPlayer.FlotillaName.Alpha, Wing(AACore.WingFormation.Arrow, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1)),
					Flotilla(AAPlayer.FlotillaName.Beta, Wing(AACore.WingFormation.Arrow, Thing.HullShapes.CruiserLight1, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1)),
				},
			},
		};
		return jp;
	}

	// Fleet configurations (what the Inspector lists).
	static AAPlayer.FleetFlotillaConfig Flotilla(AAPlayer.FlotillaName name, params AAFlotilla.FlotillaWingConfig[] wings)
	{
		return new AAPlayer.FleetFlotillaConfig { flotillaName = name, flotillas = new List<AAFlotilla.FlotillaWingConfig>(wings) };
	}

	static AAFlotilla.FlotillaWingConfig Wing(AACore.WingFormation formation, params Thing.HullShapes[] ships)
	{
		var w = new AAFlotilla.FlotillaWingConfig { wingFormation = formation, wing = new List<AAFlotilla.FlotillaShipConfig>() };
		foreach (Thing.HullShapes s in ships) w.wing.Add(new AAFlotilla.FlotillaShipConfig { hullShape = s });
		return w;
	}

	static AAFlotilla.FlotillaWingConfig Carrier(Thing.HullShapes ship, AAFlotilla.FlotillaCarrierID id)
	{
		AAFlotilla.FlotillaWingConfig w = Wing(AACore.WingFormation.Capital, ship);
		w.wing[0].carrierID = id;
		return w;
	}

	static AAFlotilla.FlotillaWingConfig Carried(AAFlotilla.FlotillaCarrierID by, params Thing.HullShapes[] ships)
	{
		AAFlotilla.FlotillaWingConfig w = Wing(AACore.WingFormation.Diamond, ships);
		w.carriedBy = by;
		return w;
	}

	/// <summary>
	/// The orders panel (ABCoreOrders): move, guard and attack buttons, the short jump (CoreAbility), the missile
	/// count and launch button; the pointer over it is over the panel (so clicks there give no orders in space).
	/// </summary>
	static void MakeOrdersPanel(Canvas ui, ABCoreOrders orders)
	{
		Image panel = Img("OrdersPanel", ui.transform, 465f, 40f, 390f, 60f, true);
		Hover(panel.gameObject, orders.entersPanel, orders.leavesPanel, null);
		MakeButton("MoveButton", panel.transform, 50f, 40f, 80f, 26f, "MOVE", orders.MoveOrder);
		MakeButton("GuardButton", panel.transform, 140f, 40f, 80f, 26f, "GUARD", orders.GuardOrder);
		MakeButton("AttackButton", panel.transform, 230f, 40f, 80f, 26f, "ATTACK", orders.AttackOrder);
		MakeButton("JumpButton", panel.transform, 320f, 40f, 80f, 26f, "JUMP", orders.GetComponent<CoreAbility>().shortJump);
		MakeButton("MissileButton", panel.transform, 340f, 12f, 80f, 20f, "FIRE", orders.LaunchMissiles);
		orders.missileStats = Label("MissileStats", panel.transform, 150f, 12f, 280f, 20f, "");
		// The fleet panel is a panel too: its pack rows take clicks, not the space behind them.
		Hover(ui.transform.Find("FleetPanel").gameObject, orders.entersPanel, orders.leavesPanel, null);
		Transform grid = ui.transform.Find("GridButton");
		UnityEventTools.AddPersistentListener(grid.GetComponent<UnityEngine.UI.Button>().onClick, orders.ShowBattleGrid);
	}
}
