// The start's scene: the prefabs (assets the scripts instantiate or spawn from the pools) and the Resources.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
	/// <summary>
	/// The prefabs of one loaded scene (made afresh with it).
	/// </summary>
	public class Prefabs
	{
		public Material hullTCN, hullAIM, hullINC, hullUPN, shield, burnOut, line, holoBlue, holoRed, holoGreen, holoYellow;
		public Transform laserMedium, cannonSmall, flak;
		public Transform laserBeam, missile, missileExplosion, missileImpact, flakFire, gatlingRound;
		public List<Transform> hullHits = new List<Transform>(), shieldHits = new List<Transform>(), shipExplosions = new List<Transform>();
		public Transform bigExplosion, warpInCruiser, warpInCapital, asteroidDust, asteroidDustSmall;
		public Dictionary<Thing.HullShapes, Transform> ships = new Dictionary<Thing.HullShapes, Transform>();
		public Dictionary<Thing.HullShapes, Transform> fakes = new Dictionary<Thing.HullShapes, Transform>();
		public Dictionary<AACore.WingFormation, Transform> wingFormations = new Dictionary<AACore.WingFormation, Transform>();
		public GameObject flotilla, trafficFlotilla, flotillaIcon, shipIcon, tacticalIcon, packRow, wingRow, alert, planetGrid, movePoint;
		public GameObject asteroid, asteroidCluster, aaAsteroid;
	}

	// ---- Resources (loaded by path; they outlive the scenes) ----

	static void RegisterResources()
	{
		Resources.Register("TargetBox", TargetBoxPrefab());
		Resources.Register("Xffects/Forcefields/Forcefield_Large", Mat("Forcefield_Large"));
	}

	/// <summary>
	/// A ship's box on the UITargetBoxes canvas: child 0 the click area, "TB" and "mTB" four corners each, "HPBar"
	/// with its "BarFG".
	/// </summary>
	static GameObject TargetBoxPrefab()
	{
		// Off the screen until its ship's BBTargetBox places it.
		RectTransform root = UI("TargetBox", null, -100f, -100f, 40f, 40f, typeof(UITargetboxEvents));
		UITargetboxEvents events = root.GetComponent<UITargetboxEvents>();
		Image click = Stretch("Click", root, typeof(Image)).GetComponent<Image>();
		click.color = new Color(1f, 1f, 1f, 0f);
		Hover(click.gameObject, events.OnMouseEnter, events.OnMouseExit, events.OnClick);
		foreach (string set in new[] { "TB", "mTB" }) {
			RectTransform corners = Stretch(set, root);
			Img("TopLeft", corners, 4f, 36f, 8f, 8f);
			Img("TopRight", corners, 36f, 36f, 8f, 8f);
			Img("BottomLeft", corners, 4f, 4f, 8f, 8f);
			Img("BottomRight", corners, 36f, 4f, 8f, 8f);
		}
		Image bar = Img("HPBar", root, 20f, -4f, 40f, 4f);
		Img("BarFG", bar.transform, 20f, 2f, 40f, 4f);
		return Prefab(root.gameObject);
	}

	// ---- the scene's prefabs ----

	static Prefabs MakePrefabs()
	{
		Prefabs p = new Prefabs();
		p.hullTCN = Mat("HullTCN");
		p.hullAIM = Mat("HullAIM");
		p.hullINC = Mat("HullINC");
		p.hullUPN = Mat("HullUPN");
		p.shield = Mat("Shield");
		p.burnOut = Mat("BurnOut");
		p.line = Mat("Line");
		p.holoBlue = Mat("HoloBlue");
		p.holoRed = Mat("HoloRed");
		p.holoGreen = Mat("HoloGreen");
		p.holoYellow = Mat("HoloYellow");

		// Effects
		for (int i = 0; i < 2; i++) {
			p.hullHits.Add(Particles("HullHit" + i));
			p.shieldHits.Add(Particles("ShieldHit" + i));
			p.shipExplosions.Add(Particles("ShipExplosion" + i));
		}
		p.bigExplosion = Particles("BigExplosion");
		p.missileExplosion = Particles("MissileExplosion");
		p.missileImpact = Particles("MissileImpact");
		p.flakFire = Particles("FlakFire");
		p.asteroidDust = Particles("AsteroidDust");
		p.asteroidDustSmall = Particles("AsteroidDustSmall");
		p.warpInCruiser = WarpPrefab("WarpInCruiser");
		p.warpInCapital = WarpPrefab("WarpInCapital");

		// Weapons and shots
		GameObject beam = Make("LaserBeam", null, typeof(F3DBeam), typeof(LineRenderer));
		p.laserBeam = Prefab(beam).transform;
		GameObject missile = Make("Missile", null, typeof(MissleFire));
		Body(missile, new Vector3(0.3f, 0.3f, 1.5f), p.hullAIM);
		missile.GetComponent<MissleFire>().explosion = p.missileExplosion;
		missile.GetComponent<MissleFire>().explosionImpact = p.missileImpact;
		p.missile = Prefab(missile).transform;
		GameObject round = Make("GatlingRound", null, typeof(Projectile));
		Body(round, new Vector3(0.1f, 0.1f, 0.6f), p.hullAIM);
		p.gatlingRound = Prefab(round).transform;
		p.laserMedium = TurretPrefab("LaserMedium", typeof(LaserEffect), true, p);
		p.laserMedium.GetComponent<LaserEffect>().m_bulletPrefab = beam;
		p.cannonSmall = TurretPrefab("CannonSmall", typeof(PrefabShooter), false, p);
		p.flak = TurretPrefab("Flak", typeof(FlakEffect), false, p);
		p.flak.GetComponent<FlakEffect>().m_bulletPrefab = p.flakFire.gameObject;

		// UI
		p.shipIcon = FleetIconPrefab("ShipIcon");
		p.tacticalIcon = FleetIconPrefab("TacticalIcon");
		p.flotillaIcon = FlotillaIconPrefab();
		p.packRow = PackRowPrefab();
		p.wingRow = WingRowPrefab();
		p.alert = AlertPrefab();
		p.planetGrid = PlanetGridPrefab();
		p.movePoint = Prefab(UI("MovePoint", null, 0f, 0f, 10f, 10f, typeof(Image)).gameObject);

		// Ships: hull shape, hull type, class, radius (ships.csv), mounts, missile tubes
		var L = Targeter.Weapon.LaserMedium;
		var C = Targeter.Weapon.CannonSmall;
		var F = Targeter.Weapon.Flak;
		ShipPrefab(p, Thing.HullShapes.CruiserLight1, Thing.HullTypes.Large, AACore.ShipIcons.Cruiser, 6f,
			new[] { M("HeavyTurrets", L, -2f, 2f), M("HeavyTurrets", L, 2f, 2f), M("MediumTurrets", F, 0f, 0f), M("SmallTurrets", C, -2f, -2f), M("SmallTurrets", C, 2f, -2f) }, 1);
		ShipPrefab(p, Thing.HullShapes.FrigateLight1, Thing.HullTypes.Small, AACore.ShipIcons.Frigate, 3f,
			new[] { M("SmallTurrets", C, -1f, 0f), M("SmallTurrets", C, 1f, 0f) }, 1);
		ShipPrefab(p, Thing.HullShapes.CapitalCarrier, Thing.HullTypes.Capital, AACore.ShipIcons.CapitalCarrier, 12f,
			new[] { M("HeavyTurrets", L, -4f, 4f), M("HeavyTurrets", L, 4f, 4f), M("MediumTurrets", F, 0f, 0f), M("SmallTurrets", C, -4f, -4f), M("SmallTurrets", C, 4f, -4f) }, 0);
		ShipPrefab(p, Thing.HullShapes.FrigateSupport1, Thing.HullTypes.Small, AACore.ShipIcons.Support, 2f,
			new[] { M("SmallTurrets", C, 0f, 0f) }, 0);
		ShipPrefab(p, Thing.HullShapes.MilitaryOutpost, Thing.HullTypes.Station, AACore.ShipIcons.Industrial, 20f,
			new[] { M("HeavyTurrets", L, -10f, 10f), M("HeavyTurrets", L, 10f, 10f), M("HeavyTurrets", L, -10f, -10f), M("HeavyTurrets", L, 10f, -10f),
				M("MediumTurrets", F, 0f, 12f), M("MediumTurrets", F, 0f, -12f) }, 0);
		p.ships[Thing.HullShapes.FrigateSupport1].GetComponent<Mechanics>().supportCraft = true;
		CarrierBays(p.ships[Thing.HullShapes.CapitalCarrier].gameObject, 12f);

		// Astrometrics
		p.wingFormations[AACore.WingFormation.Diamond] = FormationPrefab("Diamond", 8f);
		p.wingFormations[AACore.WingFormation.Arrow] = FormationPrefab("Arrow", 10f);
		p.wingFormations[AACore.WingFormation.Capital] = FormationPrefab("Capital", 30f);
		p.flotilla = FlotillaPrefab();
		p.trafficFlotilla = FlotillaPrefab(Wing(AACore.WingFormation.Arrow, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1, Thing.HullShapes.FrigateLight1));

		// Asteroids
		p.asteroidCluster = Prefab(Make("AsteroidCluster", null));
		p.asteroid = AsteroidPrefab(p);
		p.aaAsteroid = AAAsteroidPrefab(p);
		return p;
	}

	static Transform Particles(string name)
	{
		return Prefab(Make(name, null, typeof(ParticleSystem))).transform;
	}

	static Transform WarpPrefab(string name)
	{
		GameObject go = Make(name, null, typeof(F3DWarpJump), typeof(ParticleSystem));
		go.GetComponent<F3DWarpJump>().ShipPos = Make("ShipPos", go.transform, new Vector3(0f, 0f, 20f)).transform;
		return Prefab(go).transform;
	}

	/// <summary>
	/// A turret, named as in weapons.csv: the firing script on the root, "Body" (yaw) and "Body/Barrel" (pitch).
	/// Turrets that weapons.csv makes Large subsystems have a collider tagged SubSystem on their body.
	/// </summary>
	static Transform TurretPrefab(string name, Type weapon, bool subsystem, Prefabs p)
	{
		GameObject root = Make(name, null, typeof(TurretThing), weapon);
		GameObject body = Make("Body", root.transform);
		Body(body, new Vector3(1f, 0.6f, 1f), p.hullTCN);
		if (subsystem) {
			Sphere(body, 0.6f);
			body.tag = "SubSystem";
		}
		GameObject barrel = Make("Barrel", body.transform, new Vector3(0f, 0.2f, 0.4f));
		if (weapon == typeof(FlakEffect)) Make("MuzzleFlash", barrel.transform, new Vector3(0f, 0f, 0.5f));
		return Prefab(root).transform;
	}

	struct MountSpec { public string group; public Targeter.Weapon weapon; public float x, z; }

	static MountSpec M(string group, Targeter.Weapon weapon, float x, float z)
	{
		return new MountSpec { group = group, weapon = weapon, x = x, z = z };
	}

	/// <summary>
	/// A ship: Thing, Mechanics, Move, Formation, BBTargetBox, AIAgent, FX, Abilities and Forcefield on the root with
	/// its collider (tagged Hull); "Hull" (the drawn hull) with the turret mounts (Targeter, Aimer, Limiter) under
	/// "HeavyTurrets"/"MediumTurrets"/"SmallTurrets" and the pods under "MissileTubes"; "Shields" (the forcefield's
	/// field); "Trail"; "FX" with its explosion slots. Also its hologram for the astrometrics view.
	/// </summary>
	static void ShipPrefab(Prefabs p, Thing.HullShapes shape, Thing.HullTypes type, AACore.ShipIcons cls, float radius, MountSpec[] mounts, int tubes)
	{
		string name = shape.ToString();
		GameObject root = Make(name, null, typeof(Thing), typeof(Mechanics), typeof(Move), typeof(Formation),
			typeof(BBTargetBox), typeof(AIAgent), typeof(FX), typeof(Abilities));
		if (type == Thing.HullTypes.Capital) root.AddComponent<Carrier>();
		root.tag = "Hull";
		Sphere(root, radius);

		Thing thing = root.GetComponent<Thing>();
		thing.hullShape = shape;
		thing.hullType = type;
		thing.shipClass = cls;
		thing.tacIcon = p.tacticalIcon;
		thing.shipMaterials = new List<Thing.FactionMaterials> {
			new Thing.FactionMaterials { faction = Mechanics.Factions.TCN, material = p.hullTCN },
			new Thing.FactionMaterials { faction = Mechanics.Factions.AIM, material = p.hullAIM },
			new Thing.FactionMaterials { faction = Mechanics.Factions.INC, material = p.hullINC },
			new Thing.FactionMaterials { faction = Mechanics.Factions.UPN, material = p.hullUPN },
		};

		GameObject hull = Make("Hull", root.transform);
		Body(hull, new Vector3(radius * 1.2f, radius * 0.8f, radius * 2f), p.hullTCN);
		float top = radius + 1f;
		foreach (MountSpec m in mounts) {
			Transform group = hull.transform.Find(m.group) ?? Make(m.group, hull.transform).transform;
			GameObject mount = Make("Mount" + group.childCount, group, new Vector3(m.x, top, m.z),
				typeof(Targeter), typeof(Aimer), typeof(Limiter));
			mount.GetComponent<Targeter>().m_Weapon = m.weapon;
		}
		if (tubes > 0) {
			Transform group = Make("MissileTubes", hull.transform).transform;
			for (int i = 0; i < tubes; i++) {
				GameObject pod = Make("Pod" + i, group, new Vector3(0f, top, -radius * 0.5f), typeof(MissileLauncher));
				MissileLauncher ml = pod.GetComponent<MissileLauncher>();
				ml.launchPoints.Add(Make("LaunchPoint", pod.transform, new Vector3(0f, 0.5f, 0f)).gameObject);
				ml.clearPoints.Add(Make("ClearPoint", pod.transform, new Vector3(0f, 0.5f, 5f)).gameObject);
			}
		}
		// The shield: shown where the ship is hit while its shields hold.
		GameObject shields = Make("Shields", root.transform);
		Body(shields, Vector3.one * radius * 2.2f, p.shield);
		shields.tag = "Shields";
		shields.SetActive(false);
		root.AddComponent<Forcefield>().Field = shields;
		Make("Trail", root.transform, new Vector3(0f, 0f, -radius), typeof(TrailRenderer));
		if (shape == Thing.HullShapes.FrigateLight1) FixedGuns(hull.transform, radius, p.gatlingRound);
		GameObject fx = Make("FX", root.transform);
		for (int i = 0; i < 3; i++) Make("Explosion" + i, fx.transform, new Vector3((i - 1) * radius * 0.5f, 0f, (i - 1) * radius * 0.5f));
		p.ships[shape] = Prefab(root).transform;

		GameObject fake = Make(name + "_Hologram", null);
		Body(fake, new Vector3(radius * 1.2f, radius * 0.8f, radius * 2f), p.holoBlue);
		p.fakes[shape] = Prefab(fake).transform;
	}

	/// <summary>
	/// The fixed forward guns (FixedWeapons under "Hull"): two barrels at the bow, each with its muzzle flash (also
	/// where the rounds leave from), firing the weapons.csv row of their type.
	/// </summary>
	static void FixedGuns(Transform hull, float radius, Transform round)
	{
		FixedWeapons fw = Make("FixedWeapons", hull, typeof(FixedWeapons)).GetComponent<FixedWeapons>();
		for (int i = 0; i < 2; i++) {
			FixedWeapons.Barrel b = new FixedWeapons.Barrel();
			b.barrelGO = Make("Barrel" + i, fw.transform, new Vector3(i == 0 ? -0.8f : 0.8f, 0f, radius)).gameObject;
			b.muzzleFlash = Make("MuzzleFlash", b.barrelGO.transform, new Vector3(0f, 0f, 0.5f)).gameObject;
			b.projPrefab = round;
			b.type = FixedWeapons.FixedWeaponsType.FixedGatling;
			fw.barrels.Add(b);
		}
	}

	/// <summary>
	/// A carrier's bays at its hull's sides: bay 0 launches, bay 1 docks; each has its dock point, the point before
	/// it (outside the carrier's avoidance radius, so a ship can reach it) and two doors that slide apart.
	/// </summary>
	static void CarrierBays(GameObject carrier, float radius)
	{
		Carrier c = carrier.GetComponent<Carrier>();
		string[] names = { "LaunchBay", "DockBay" };
		for (int i = 0; i < 2; i++) {
			GameObject bay = Make(names[i], carrier.transform, new Vector3(i == 0 ? radius : -radius, 0f, 0f));
			Carrier.Bay b = new Carrier.Bay();
			b.dockPos = Make("DockPos", bay.transform).gameObject;
			b.preDockPos = Make("PreDockPos", bay.transform, new Vector3(i == 0 ? 5f : -5f, 0f, 0f)).gameObject;
			b.doorLeft = Make("DoorLeft", bay.transform, new Vector3(0f, 0f, 1f));
			b.doorLeftClosedPos = Make("DoorLeftClosed", bay.transform, new Vector3(0f, 0f, 1f));
			b.doorLeftOpenPos = Make("DoorLeftOpen", bay.transform, new Vector3(0f, 0f, 3f));
			b.doorRight = Make("DoorRight", bay.transform, new Vector3(0f, 0f, -1f));
			b.doorRightClosedPos = Make("DoorRightClosed", bay.transform, new Vector3(0f, 0f, -1f));
			b.doorRightOpenPos = Make("DoorRightOpen", bay.transform, new Vector3(0f, 0f, -3f));
			c.bays.Add(b);
		}
	}

	/// <summary>
	/// A wing's formation (pool "AAUtility"): one point per ship, the leader's first.
	/// </summary>
	static Transform FormationPrefab(string name, float spacing)
	{
		GameObject root = Make("WingFormation_" + name, null);
		Vector3[] slots = { Vector3.zero, new Vector3(1f, 0f, -1f), new Vector3(-1f, 0f, -1f), new Vector3(0f, 0f, -2f), new Vector3(2f, 0f, -2f), new Vector3(-2f, 0f, -2f) };
		for (int i = 0; i < slots.Length; i++) Make("Slot" + i, root.transform, slots[i] * spacing);
		return Prefab(root).transform;
	}

	/// <summary>
	/// A flotilla with the points of its wings under "Wings": blank (its spawner fills it and calls InitFlotilla), or
	/// given its wings, one that sets itself up (what installations and traffic spawn).
	/// </summary>
	static GameObject FlotillaPrefab(params AAFlotilla.FlotillaWingConfig[] config)
	{
		GameObject root = Make("Flotilla", null, typeof(AAFlotilla), typeof(AATargetBox));
		AAFlotilla f = root.GetComponent<AAFlotilla>();
		f.blank = config.Length == 0;
		f.flotillaWingsConfig = new List<AAFlotilla.FlotillaWingConfig>(config);
		f.autoPatrol = false;
		GameObject wings = Make("Wings", root.transform);
		Vector3[] points = { Vector3.zero, new Vector3(40f, 0f, -30f), new Vector3(-40f, 0f, -30f), new Vector3(0f, 0f, -60f) };
		for (int i = 0; i < points.Length; i++) Make("Wing" + i, wings.transform, points[i]);
		return Prefab(root);
	}

	/// <summary>
	/// A flotilla's icon on the UIIcons canvas: "Icon", "Text" (its symbol) and "Grid" (one mark per wing).
	/// </summary>
	static GameObject FlotillaIconPrefab()
	{
		RectTransform root = UI("FlotillaIcon", null, 0f, 0f, 40f, 40f, typeof(CanvasGroup), typeof(AAAstroIcon), typeof(Image));
		AAAstroIcon icon = root.GetComponent<AAAstroIcon>();
		root.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		Hover(root.gameObject, icon.EntersIcon, icon.LeaveIcon, icon.OnClick);
		Img("Icon", root, 20f, 20f, 24f, 24f);
		icon.fiText = Label("Text", root, 20f, 48f, 40f, 16f, "");
		RectTransform grid = UI("Grid", root, 20f, -6f, 40f, 8f);
		for (int i = 0; i < 4; i++) Img("Wing" + i, grid, 5f + i * 10f, 4f, 8f, 8f);
		return Prefab(root.gameObject);
	}

	/// <summary>
	/// A ship's icon (fleet panel and tactical view): the root image shows selection; "Icon", "MissileIcon",
	/// "CarrierIcon" and the health "Bar".
	/// </summary>
	static GameObject FleetIconPrefab(string name)
	{
		RectTransform root = UI(name, null, 0f, 0f, 28f, 28f, typeof(Image), typeof(UIFleetIcon));
		UIFleetIcon icon = root.GetComponent<UIFleetIcon>();
		// The pointer is taken by the shown icon, so a hidden tactical icon leaves its ship's target box clickable.
		root.GetComponent<Image>().raycastTarget = false;
		Hover(root.gameObject, icon.MouseOver, icon.MouseExit, icon.OnClick);
		Img("Icon", root, 14f, 16f, 24f, 24f, true);
		Img("MissileIcon", root, 14f, 16f, 24f, 24f, true).gameObject.SetActive(false);
		Img("CarrierIcon", root, 14f, 16f, 24f, 24f, true).gameObject.SetActive(false);
		Img("Bar", root, 14f, 2f, 28f, 4f);
		return Prefab(root.gameObject);
	}

	/// <summary>
	/// A wing's row in the fleet panel (Core._WingUIRow): "PackLeader" holds the leader's icon, "WingGrid" the
	/// others', "State" the order icon (clicked to switch it).
	/// </summary>
	static GameObject PackRowPrefab()
	{
		RectTransform root = UI("PackRow", null, 0f, 0f, 220f, 36f, typeof(Image), typeof(CanvasGroup), typeof(UIFader), typeof(UIPack));
		UIPack pack = root.GetComponent<UIPack>();
		root.GetComponent<Image>().raycastTarget = true;
		Hover(root.gameObject, pack.MouseOver, pack.MouseExit, pack.MouseClick);
		pack.packLeaderGO = UI("PackLeader", root, 50f, 18f, 30f, 30f, typeof(HorizontalLayoutGroup)).gameObject;
		pack.wingGridGO = UI("WingGrid", root, 140f, 18f, 120f, 30f, typeof(HorizontalLayoutGroup)).gameObject;
		Image state = Img("State", root, 16f, 18f, 24f, 24f, true);
		UnityEditor.Events.UnityEventTools.AddPersistentListener(state.gameObject.AddComponent<UnityEngine.UI.Button>().onClick, pack.click);
		pack.stateImage = state;
		return Prefab(root.gameObject);
	}

	/// <summary>
	/// A row of the carrier window (CoreCarrier.WingRow): its wing's icons in "Grid", "Status" docked or launched.
	/// </summary>
	static GameObject WingRowPrefab()
	{
		RectTransform root = UI("WingRow", null, 0f, 0f, 220f, 36f, typeof(Image), typeof(UIWingRow));
		UIWingRow row = root.GetComponent<UIWingRow>();
		Image sel = root.GetComponent<Image>();
		sel.raycastTarget = true;
		row.selImage = sel;
		EventTrigger.Entry e = new EventTrigger.Entry();
		e.eventID = EventTriggerType.PointerClick;
		UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(e.callback, row.selected, true);
		root.gameObject.AddComponent<EventTrigger>().triggers.Add(e);
		row.wrGrid = UI("Grid", root, 120f, 18f, 160f, 30f, typeof(HorizontalLayoutGroup));
		row.wrStatus = Img("Status", root, 16f, 18f, 24f, 24f);
		return Prefab(root.gameObject);
	}

	static GameObject AlertPrefab()
	{
		RectTransform root = UI("Alert", null, 0f, 0f, 30f, 30f, typeof(CanvasGroup), typeof(UIAlert));
		UIAlert alert = root.GetComponent<UIAlert>();
		alert.image = Img("Image", root, 15f, 15f, 30f, 30f);
		alert.Yes = Sprite("AlertYes");
		alert.Move = Sprite("AlertMove");
		alert.Pack = Sprite("AlertPack");
		alert.Target = Sprite("AlertTarget");
		alert.stretchBounds = new Vector2(60f, 60f);
		return Prefab(root.gameObject);
	}

	/// <summary>
	/// A planet's gravity-well grid: the grid and, on a flat world-space canvas, its mask and the selected ship's
	/// weapon and missile range rings.
	/// </summary>
	static GameObject PlanetGridPrefab()
	{
		GameObject root = Make("PlanetGrid", null, typeof(GFRectGrid), typeof(AAGrid));
		AAGrid grid = root.GetComponent<AAGrid>();
		grid.planetGridGFRG = root.GetComponent<GFRectGrid>();
		GameObject canvasGO = Make("GridCanvas", root.transform, typeof(RectTransform), typeof(Canvas));
		canvasGO.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		canvasGO.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		grid.Mask = Img("Mask", canvasGO.transform, 0f, 0f, 90f, 90f);
		grid.WeaponImage = Img("WeaponRange", canvasGO.transform, 0f, 0f, 100f, 100f);
		grid.Missile1Image = Img("Missile1Range", canvasGO.transform, 0f, 0f, 100f, 100f);
		grid.Missile2Image = Img("Missile2Range", canvasGO.transform, 0f, 0f, 100f, 100f);
		grid.wtransform = grid.WeaponImage.rectTransform;
		grid.m1transform = grid.Missile1Image.rectTransform;
		grid.m2transform = grid.Missile2Image.rectTransform;
		return Prefab(root);
	}

	/// <summary>
	/// A mineable asteroid: the rock ("Main"), the shards it breaks into, its dust.
	/// </summary>
	static GameObject AsteroidPrefab(Prefabs p)
	{
		GameObject root = Make("Asteroid", null, typeof(Asteroid), typeof(Rigidbody));
		Sphere(root, 1f);
		root.GetComponent<Rigidbody>().isKinematic = true;
		Asteroid a = root.GetComponent<Asteroid>();
		a.rBody = root.GetComponent<Rigidbody>();
		GameObject main = Make("Main", root.transform);
		Body(main, Vector3.one * 2f, p.hullUPN);
		a.asteroidMain = main.transform;
		GameObject shards = Make("Shards", root.transform);
		for (int i = 0; i < 3; i++) Make("Shard" + i, shards.transform, new Vector3(i - 1f, 0f, 0f), typeof(Rigidbody));
		shards.SetActive(false);
		a.asteroidShards = shards.transform;
		a.dustFX = p.asteroidDust;
		a.dustFXSmall = p.asteroidDustSmall;
		return Prefab(root);
	}

	/// <summary>
	/// An astrometrics asteroid (what AAAsteroidFieldGenerator makes): AAAsteroid on the drawn rock.
	/// </summary>
	static GameObject AAAsteroidPrefab(Prefabs p)
	{
		GameObject root = Make("AAAsteroid", null, typeof(AAAsteroid));
		Body(root, Vector3.one * 2f, p.hullUPN);
		return Prefab(root);
	}
}
