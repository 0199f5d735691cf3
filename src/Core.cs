using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// The hub of the battle layer, on "_CoreScripts": reaches the sub-systems, keeps the registries of
/// ships, missiles, icons and asteroids and the faction lists, spawns ships and forms them into
/// packs.
/// </summary>
public class Core : MonoBehaviour {

	static Core _instance;

	public static Core instance {
		get {
			if (_instance == null) {
				_instance = (Core)FindObjectOfType(typeof(Core));
			}
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	//Sub-systems. Found on first use, so they are there whatever order the Awakes run in.
	CoreIO _io;
	CoreUX _ux;
	CoreFX _fx;
	CoreCamera _camerawork;
	CoreAI _ai;
	AACoreMenu _menu;
	CorePlayer _player;
	CoreCarrier _carrier;
	AAGameController _controller;
	AACore _flotilla;
	ABCoreOrders _orders;

	public CoreIO io { get { return find(ref _io); } }
	public CoreUX ux { get { return find(ref _ux); } }
	public CoreFX fx { get { return find(ref _fx); } }
	public CoreCamera camerawork { get { return find(ref _camerawork); } }
	public CoreAI ai { get { return find(ref _ai); } }
	public AACoreMenu menu { get { return find(ref _menu); } }
	public CorePlayer player { get { return find(ref _player); } }
	public CoreCarrier carrier { get { return find(ref _carrier); } }
	public AAGameController controller { get { return find(ref _controller); } }
	public AACore flotilla { get { return find(ref _flotilla); } }
	public ABCoreOrders orders { get { return find(ref _orders); } }

	/// <summary>
	/// This object first, then the whole scene (the mission controller and the astrometrics core
	/// live on objects of their own).
	/// </summary>
	T find<T>(ref T cached) where T : Component {
		if (cached == null) {
			cached = GetComponent<T>();
			if (cached == null) {
				cached = (T)FindObjectOfType(typeof(T));
			}
		}
		return cached;
	}

	//Objects and settings
	public Transform ctransform { get { return transform; } }

	Camera _maincamera;
	public Camera maincamera {
		get {
			if (_maincamera == null) {
				_maincamera = Camera.main;
			}
			return _maincamera;
		}
	}

	public Material normalLine;

	public Color selectedColour = new Color32(255, 210, 60, 255);
	public Color playerColour = new Color32(74, 127, 211, 255);
	public Color playerColourDimmed = new Color32(74, 127, 211, 100);
	public Color enemyColour = new Color32(211, 60, 50, 255);
	public Color friendlyColour = new Color32(70, 190, 90, 255);

	/// <summary>
	/// Real seconds since the last frame, also while the game is paused.
	/// </summary>
	public float internalDeltaTime { get { return Time.unscaledDeltaTime; } }

	public List<Transform> turretPrefabs = new List<Transform>();
	public List<MissileType> missileTypes = new List<MissileType>();
	public GameObject _WingUIRow; //Prefab of a pack row (UIPack)

	//The player's fleet windows: pack rows go under packGrid, loose fleet icons under detachedGrid.
	//bgWindow is the backdrop behind them, shown only while they hold something.
	public GameObject packGrid;
	public GameObject detachedGrid;
	public GameObject bgWindow;
	public List<GameObject> fleetPanels = new List<GameObject>();
	bool panelsVisible = true;

	//Registries
	public Dictionary<GameObject, Thing> things = new Dictionary<GameObject, Thing>();
	public List<GameObject> allShips = new List<GameObject>();
	public List<MissleFire> allMissiles = new List<MissleFire>();
	public List<UIFleetIcon> allIcons = new List<UIFleetIcon>();
	public List<GameObject> asteroidList = new List<GameObject>();
	public Dictionary<GameObject, Asteroid> asteroids = new Dictionary<GameObject, Asteroid>();
	public List<AsteroidFieldGen> asteroidFieldsList = new List<AsteroidFieldGen>();
	public List<FactionList> factionLists = new List<FactionList>();

	Dictionary<GameObject, GameObject> missileTargets = new Dictionary<GameObject, GameObject>();

	[System.Serializable]
	public class FactionList {
		public Mechanics.Factions faction;
		public List<Mechanics.Factions> enemies = new List<Mechanics.Factions>();
		public List<GameObject> listEnemy = new List<GameObject>();	//ships of the enemy factions
		public List<GameObject> listFaction = new List<GameObject>();	//ships of this faction
		public List<GameObject> listStations = new List<GameObject>();	//stations of this faction
		public List<GameObject> listReturn = new List<GameObject>();	//ships whose missiles aim at this faction

		public void removeFromLists(GameObject go) {
			listEnemy.RemoveAll(g => g == go);
			listFaction.RemoveAll(g => g == go);
			listStations.RemoveAll(g => g == go);
			listReturn.RemoveAll(g => g == go);
		}
	}

	[System.Serializable]
	public class MissileType {
		public Transform prefab;
		public int hDamage;
		public int sDamage;
		public float minRange;
		public float maxRange;
		public float velocity;
		public float torque;
		public float lifeTime;
		public List<Thing.HullTypes> TargetHullType = new List<Thing.HullTypes>();
	}

	//Queries

	FactionList getFactionEntry(Mechanics.Factions faction) {
		foreach (FactionList fl in factionLists) {
			if (fl.faction == faction) {
				return fl;
			}
		}
		return null;
	}

	/// <summary>
	/// The leader of the ship's wing, or the ship itself when it leads or flies alone.
	/// </summary>
	public GameObject getWingleader(GameObject ship) {
		Formation f = ship.GetComponent<Formation>();
		if (f != null && f.wingLeader != null) {
			return f.wingLeader;
		}
		return ship;
	}

	public List<Transform> getWLs(Mechanics.Factions faction) {
		List<Transform> list = new List<Transform>();
		foreach (GameObject ship in getFactionList(faction)) {
			Thing t = ship.GetComponent<Thing>();
			if (t != null && t.isWingLeader && !list.Contains(ship.transform)) {
				list.Add(ship.transform);
			}
		}
		return list;
	}

	public List<Transform> getAllWLs() {
		List<Transform> list = new List<Transform>();
		foreach (GameObject ship in allShips) {
			Thing t = ship.GetComponent<Thing>();
			if (t != null && t.isWingLeader && !list.Contains(ship.transform)) {
				list.Add(ship.transform);
			}
		}
		return list;
	}

	/// <summary>
	/// The lists are the live ones, not copies. A faction with no entry gets an empty list.
	/// </summary>
	public List<GameObject> getEnemyList(Mechanics.Factions faction) {
		FactionList fl = getFactionEntry(faction);
		return fl != null ? fl.listEnemy : new List<GameObject>();
	}

	public List<GameObject> getFactionList(Mechanics.Factions faction) {
		FactionList fl = getFactionEntry(faction);
		return fl != null ? fl.listFaction : new List<GameObject>();
	}

	public List<Mechanics.Factions> getEnemyListENUM(Mechanics.Factions faction) {
		FactionList fl = getFactionEntry(faction);
		return fl != null ? fl.enemies : new List<Mechanics.Factions>();
	}

	/// <summary>
	/// Only the player's fleet has windows; every other faction gets null.
	/// </summary>
	public GameObject getPackGrid(Mechanics.Factions faction) {
		return faction == Mechanics.Factions.Player ? packGrid : null;
	}

	public GameObject getDetachedGrid(Mechanics.Factions faction) {
		return faction == Mechanics.Factions.Player ? detachedGrid : null;
	}

	//Missiles

	public void addMissile(GameObject target, GameObject missile) {
		MissleFire mf = missile.GetComponent<MissleFire>();
		if (mf != null && !allMissiles.Contains(mf)) {
			allMissiles.Add(mf);
		}
		missileTargets[missile] = target;
	}

	public void removeMissile(GameObject missile) {
		MissleFire mf = missile.GetComponent<MissleFire>();
		if (mf != null) {
			allMissiles.Remove(mf);
		}
		missileTargets.Remove(missile);
	}

	/// <summary>
	/// The missiles in flight whose target is a live ship of this faction.
	/// </summary>
	public List<GameObject> getMissiles(Mechanics.Factions faction) {
		List<GameObject> list = new List<GameObject>();
		foreach (KeyValuePair<GameObject, GameObject> m in missileTargets) {
			GameObject target = m.Value;
			if (target == null || !target.activeInHierarchy || !things.ContainsKey(target)) {
				continue;
			}
			if (things[target].faction == faction) {
				list.Add(m.Key);
			}
		}
		return list;
	}

	public bool enemyMissileLaunchDetected(Mechanics.Factions faction) {
		return getMissiles(faction).Count > 0;
	}

	//Spawning

	/// <summary>
	/// Takes a ship from the "Ships" pool and gives it the faction and the faction's layer (the
	/// faction numbers are the layer numbers). The caller sets shipAttributes and calls Initialise.
	/// </summary>
	public Thing generateShip(Transform prefab, Vector3 position, Quaternion rotation, Mechanics.Factions faction) {
		Transform ship = PoolManager.Pools["Ships"].Spawn(prefab, position, rotation);
		Thing thing = ship.GetComponent<Thing>();
		thing.faction = faction;
		if (faction != Mechanics.Factions.NA) {
			SetLayerRecursively(ship.gameObject, (int)faction);
		}
		return thing;
	}

	/// <summary>
	/// Spawns count ships, each of a prefab picked at random from the list, with the stats of its
	/// hull shape, and initialises them.
	/// </summary>
	public List<GameObject> generateShips(List<Transform> prefabs, int count, Vector3 position, Quaternion rotation, Mechanics.Factions faction) {
		List<GameObject> ships = new List<GameObject>();
		if (prefabs.Count == 0) {
			return ships;
		}
		for (int i = 0; i < count; i++) {
			Thing thing = generateShip(prefabs[Random.Range(0, prefabs.Count)], position, rotation, faction);
			thing.shipAttributes = new ObjectAttributes();
			thing.shipAttributes.getShipAttributes(thing.hullShape);
			thing.Initialise();
			ships.Add(thing.gameObject);
		}
		return ships;
	}

	/// <summary>
	/// Stations are spawned at the origin; the caller places them.
	/// </summary>
	public List<GameObject> generateStations(List<Transform> prefabs, int count, Mechanics.Factions faction) {
		return generateShips(prefabs, count, Vector3.zero, Quaternion.identity, faction);
	}

	/// <summary>
	/// Makes the ships one wing: the first leads, the others fly in its wing; each shows the Pack
	/// alert. Returns the leader, or null for an empty list.
	/// </summary>
	public GameObject createPack(List<GameObject> ships) {
		if (ships == null || ships.Count == 0) {
			return null;
		}
		GameObject leader = ships[0];
		Formation lf = leader.GetComponent<Formation>();
		leader.GetComponent<Thing>().isWingLeader = true;
		lf.position = Formation.Position.Wingleader;
		lf.wingLeader = null;
		lf.wing.Clear();

		for (int i = 1; i < ships.Count; i++) {
			GameObject ship = ships[i];
			if (ship == leader || lf.wing.Contains(ship)) {
				continue;
			}
			Formation f = ship.GetComponent<Formation>();
			ship.GetComponent<Thing>().isWingLeader = false;
			f.position = Formation.Position.Wing;
			f.wingLeader = leader;
			f.wing.Clear();
			lf.wing.Add(ship);
		}
		foreach (GameObject ship in ships) {
			ship.GetComponent<Thing>().uiAlert(UIAlert.AlertType.Pack);
		}
		return leader;
	}

	/// <summary>
	/// Gives a new wing of the player's a pack row in the pack grid, with fleet icons for ships
	/// that have none. Other factions have no pack grid and get nothing.
	/// </summary>
	public void setupNewPackIcon(GameObject wingLeader) {
		Thing wl = things[wingLeader];
		if (getPackGrid(wl.faction) == null || _WingUIRow == null) {
			return;
		}

		List<Thing> pack = new List<Thing>();
		pack.Add(wl);
		foreach (GameObject ship in wl.formation.wing) {
			pack.Add(things[ship]);
		}
		foreach (Thing t in pack) {
			if (t._fleetIcon == null) {
				GameObject iconPrefab = flotilla.getShipIcon(t.shipClass);
				if (iconPrefab == null) {
					return;
				}
				t.setupFleetGridIcon(Instantiate(iconPrefab) as GameObject);
			}
		}

		GameObject row = Instantiate(_WingUIRow) as GameObject;
		UIPack uipack = row.GetComponent<UIPack>();
		foreach (Thing t in pack) {
			t.wingIconContainer = uipack;
		}
		if (!flotilla.allWingContainers.Contains(row)) {
			flotilla.allWingContainers.Add(row);
		}
		uipack.setupPackIcon(wingLeader);
	}

	/// <summary>
	/// A wing leader that follows its flotilla leader heads for its wing's point of the flotilla
	/// formation; then the following wingmates take their points around the wing leader.
	/// </summary>
	public void moveWing(GameObject leader) {
		if (!things.ContainsKey(leader)) {
			return;
		}
		Thing t = things[leader];

		if (t.formation.flotillaLeader != null && t.movement.isFollowingFL && things.ContainsKey(t.formation.flotillaLeader)) {
			Formation fl = things[t.formation.flotillaLeader].formation;
			// Point 0 is the flotilla leader's own wing.
			int slot = fl.flotilla.IndexOf(leader) + 1;
			if (slot > 0 && slot < fl.wingPositions.Count && fl.wingPositions[slot] != null) {
				t.movement.movePoint = fl.wingPositions[slot].transform.position;
			}
		}

		t.formation.configWingPoints();
	}

	/// <summary>
	/// Takes the object out of every list kept here: ships, faction lists, icons, asteroids and
	/// missiles. things keeps its entry, because the pool reuses the object and code that still
	/// holds it (a docked wing's pack row, missiles in flight) looks it up there.
	/// </summary>
	public void removeFromExistence(GameObject go) {
		allShips.RemoveAll(s => s == go);
		foreach (FactionList fl in factionLists) {
			fl.removeFromLists(go);
		}
		if (things.ContainsKey(go)) {
			allIcons.Remove(things[go].fleetIcon);
		}
		asteroidList.RemoveAll(a => a == go);
		asteroids.Remove(go);
		removeMissile(go);
	}

	//UI

	public void fleetPanelsVisible(bool visible) {
		panelsVisible = visible;
		foreach (GameObject panel in fleetPanels) {
			if (panel != null) {
				panel.active = visible;
			}
		}
		checkBGWindow();
	}

	/// <summary>
	/// The backdrop shows while the panels are visible and a grid holds an active icon.
	/// </summary>
	public void checkBGWindow() {
		if (bgWindow == null) {
			return;
		}
		bool show = panelsVisible && (hasActiveChild(packGrid) || hasActiveChild(detachedGrid));
		if (bgWindow.active != show) {
			bgWindow.active = show;
		}
	}

	bool hasActiveChild(GameObject grid) {
		if (grid == null) {
			return false;
		}
		foreach (Transform child in grid.transform) {
			if (child.gameObject.activeSelf) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the range rings and overlays of every player ship, so only the ship whose orders
	/// panel opens next shows its own.
	/// </summary>
	public void hideAllLines() {
		foreach (GameObject ship in getFactionList(Mechanics.Factions.Player)) {
			if (!things.ContainsKey(ship)) {
				continue;
			}
			Mechanics m = things[ship].mechanics;
			m.GUIOnMe = false;
			m.hideLines(true);
		}
	}

	public void SetLayerRecursively(GameObject go, int layerNumber) {
		Gate.SetLayerRecursively(go, layerNumber);
	}
}
