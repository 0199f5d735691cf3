/*
 * Builds and runs one ship. Initialise registers the ship with Core and caches its sibling
 * components. It then spawns pooled turrets onto the hull's HeavyTurrets, MediumTurrets and
 * SmallTurrets mounts, collects the MissileTubes launchers, applies faction lists, hull material
 * and colour, and builds the tactical icon. Turret stats are read from core.io.weapons by turret
 * name, so MP and weapons range can only be summed after spawnTurrets has filled limiterList and
 * mlauncherList. damageShip and drainEnergy change shipAttributes in place and push health to
 * whichever icons and bars exist, and a timer with a 1-second interval recharges energy and
 * refreshes the same bars.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Thing : MonoBehaviour
{
	
/// <summary>
/// Per-ship stats record. MP, energy, shield, hull, agent radius and description are all read and
/// written here in place.
/// </summary>
public ObjectAttributes shipAttributes;

	[HideInInspector]public float minCamDistance;

	private GameObject uicanvas;
	
	/// <summary>
	/// fleetIcon, tacticalIcon and carrierIcon may each be null. Every health refresh checks each
	/// one before using it.
	/// </summary>
	[HideInInspector]public GameObject _fleetIcon;
	[HideInInspector]public UIFleetIcon fleetIcon;
	[HideInInspector]public GameObject _carrierIcon;
	[HideInInspector]public UIFleetIcon carrierIcon;

	/// <summary>
	/// Replaced in setupTacticalIcon by an instance of the tacIcon prefab.
	/// </summary>
	public GameObject _tacticalIcon;
	[HideInInspector]public UIFleetIcon tacticalIcon;
	RectTransform tIconTransform;

	[HideInInspector]public GameObject _tacticalAlertIcon;
	[HideInInspector]public UIAlert tacticalAlertIcon;
	RectTransform tAIconTransform;
	
	[HideInInspector]public GameObject _packIcon;
	public UIPack wingIconContainer;

	[HideInInspector]public Transform ctransform;

	public GameObject tacIcon;

	

	Core core;

	[HideInInspector] public AIAgent agent;
	[HideInInspector] public Mechanics mechanics;
	[HideInInspector] public Move movement;
	[HideInInspector] public Formation formation;
	[HideInInspector] public BBTargetBox targetbox;
	[HideInInspector] public Carrier carrier;
	/// <summary>
	/// Filled from Forcefield components already on the ship and from one Forcefield added for each
	/// spawned turret that has a Body/Shields child.
	/// </summary>
	[HideInInspector] public List<Forcefield> forcefields;
	[HideInInspector] public FX fx;
	[HideInInspector]public FixedWeapons fixedweapons;
	[HideInInspector] public Abilities abilities;
	public bool isFighter;
	public bool isWingLeader;
	public bool deathSpoken;
	public bool isInvincible;

	[HideInInspector] public Vector3 shipSize;

	public bool identified = true;

	public Transform hull;

	public List <GameObject> guardedBy;
	public List <GameObject> guarding;
	public int guardsNumber;
	public int guardsMax;
	
	[HideInInspector] public Renderer[] meshRenderers;
	[HideInInspector] public Material myPreShield;
	
	[HideInInspector] public bool isSelected;

	public enum HullShapes{NA,FrigateHeavy1, CapitalCarrier, BattlecruiserLight1, CruiserLight1, FrigateLight1, MediumCorvette, BattleShip1, CruiserHeavy1, Leviathan, LightCarrier, MilitaryOutpost, Refinery, Outpost, Shipyard, JumpGate1, FrigateSupport1, Asteroid, FreighterClass1, BattleShip2C, FrigateLight2, BattleShip3C, BattlecruiserLight2, BattlecruiserHeavy1, FrigateHeavy2, FrigateBomber1, CruiserLight2, CruiserMedium2, CruiserHeavy2, BattleShip4C, FreighterClass2, FreighterClass3, BattleShip5, CruiserLight2b};
	public enum HullTypes {Large, Small, Tiny, NA, Station, Capital, Medium};

	[System.Serializable]
	public class FactionMaterials{
		public Mechanics.Factions faction;
		public Material material;
	}
	
	public List <FactionMaterials> shipMaterials;

	public Mechanics.Factions faction;
	public AACore.ShipIcons shipClass;
	public AAFlotilla flotilla;
	public AAFlotilla.FlotillaWing flotillaWing;
	public AAFlotilla.FlotillaShip flotillaShip;
	public Color32 myColour = Color.red;


	//AI Targeting
	public HullTypes hullType;
	public HullShapes hullShape;

	//Subsystems
	public List <GameObject> subsystems;

	private GameObject _wingGrid;
	
	/// <summary>
	/// Keyed by each spawned turret object. Dictionary.Add throws if the same object is added
	/// twice.
	/// </summary>
	public Dictionary<GameObject, TurretThing> turretThings = new Dictionary<GameObject, TurretThing>();

	public List<Targeter> targeterList;
	public List<Limiter> limiterList;
	public List<MissileLauncher> mlauncherList;
	public List<Transform> turretTransforms;

	public Image MISSIONBAR;
	public System.Action MISSION_ACTION; 
	int rechargeTimer;
	
	/// <summary>
	/// The call order matters. getReferences must come first because spawnTurrets needs ctransform
	/// and setFaction needs hull and targetbox. Range and MP can only be summed once spawnTurrets
	/// has filled the turret and launcher lists.
	/// </summary>
	public void Initialise(){
		
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();

		// The guard lets a pooled ship run Initialise again without Dictionary.Add throwing on an
		// existing key.
		if (!core.things.ContainsKey (gameObject)) {
			core.things.Add (gameObject, this);
		}
		
		getReferences();
		
		
		
		if (GetComponent<Carrier>()) {
			carrier = GetComponent<Carrier>();
		}
		
		foreach (Forcefield f in GetComponents<Forcefield>()) {
			forcefields.Add(f);
		}
		
		myPreShield = Resources.Load ("Xffects/Forcefields/Forcefield_Large") as Material;
		
		identified = true;
		core.allShips.Add (gameObject);
		
		// Spawning before getRenderer means the turret meshes, which are parented under the Hull
		// mounts, are included in meshRenderers.
		spawnTurrets();
		getRenderer();
		
		setFaction(faction);
		myColour = getFactionColour();
		targetbox.setNaturalColour(myColour);
		
		// Runs after the faction colour is set, so the icon is created in that colour.
		setupTacticalIcon();
		
		agent.radius = shipAttributes.agentRadius;
		
		//MP of ship
		mechanics.weaponsRange = getMaxWeaponsRange();
		getMPtotal ();
		// Energy and health bars refresh only from this timer, not every frame; one timer a ship, also
		// when the pool hands it out again.
		FF.Time.RemoveTimer(rechargeTimer);
		rechargeTimer = FF.Time.AddTimer(1f, RechargeStats);
	}
	
	public void SPEAKMessage(string s){
		Debug.Log (flotilla.flotillaSymbol + " " + s);
	}

	/// <summary>
	/// The sum is MP plus baseMP, plus each fixed barrel's MP, plus 100 per missile launcher on a
	/// Small hull or 200 on any other hull. For example, MP 50, baseMP 100, two barrels of 20 and
	/// one launcher on a Medium hull give 390. The total is written back into MP, so a second call
	/// starts from the already summed value.
	/// </summary>
	public void getMPtotal(){
		int MPtotal = shipAttributes.MP + shipAttributes.baseMP;
		
		// fixedweapons is null when no child of the hull has FixedWeapons, so barrels are skipped.
		if (fixedweapons) {
			foreach (FixedWeapons.Barrel b in fixedweapons.barrels){
				
				MPtotal += b.MP;
			}
		}
		
		foreach (MissileLauncher m in mlauncherList) {
			if (hullType == HullTypes.Small) {
				
				MPtotal += 100;
				
			}
			else
			{
				
				MPtotal += 200;
			}
		}
		
		shipAttributes.MP = MPtotal;

	}

	/// <summary>
	/// All lookups are on this GameObject, except hull (direct child "Hull"), fixedweapons (first
	/// FixedWeapons under the hull) and uicanvas (a scene object named "BBCanvas").
	/// </summary>
	public void getReferences ()
	{

		mechanics = GetComponent<Mechanics>();
		movement = GetComponent<Move>();
		formation = GetComponent<Formation>();
		targetbox = GetComponent<BBTargetBox>();
		formation = GetComponent<Formation>();
		carrier = GetComponent<Carrier>();
		agent = GetComponent<AIAgent>();
		fx = GetComponent<FX>();
		abilities = GetComponent<Abilities> ();
		

		hull = this.transform.FindChild("Hull");
		uicanvas = GameObject.Find("BBCanvas");
		fixedweapons = hull.GetComponentInChildren<FixedWeapons>();

		ctransform = this.transform;
	}

	/// <summary>
	/// The Player gets playerColour. A faction in the Player's enemy list gets enemyColour. Every
	/// other faction gets friendlyColour.
	/// </summary>
	public Color32 getFactionColour ()
	{
		if (faction == Mechanics.Factions.Player)
		{
			return core.playerColour;
		}
		if (core.getEnemyListENUM(Mechanics.Factions.Player).Contains(faction))
		{
			return core.enemyColour;
		}
		return core.friendlyColour;
	
	}

	private void setupTacticalIcon ()
	{

		// The alert icon goes directly under the canvas, while the tactical icon goes under the
		// canvas's first child. Both RectTransforms are cached for positionTacticalIcon.
		_tacticalAlertIcon = Instantiate(core.ux.UIAlertPrefab) as GameObject;
		_tacticalAlertIcon.transform.SetParent(uicanvas.transform);

		_tacticalIcon = Instantiate(tacIcon) as GameObject;
		_tacticalIcon.transform.parent = uicanvas.transform.GetChild(0);
		tacticalIcon = _tacticalIcon.GetComponent<UIFleetIcon>();
		tIconTransform = _tacticalIcon.GetComponent<RectTransform>();

		tacticalAlertIcon = _tacticalAlertIcon.GetComponent<UIAlert>();
		tAIconTransform = _tacticalAlertIcon.GetComponent<RectTransform>();

		tacticalIcon.setShip(myColour, UIFleetIcon.IconType.WithoutBar, UIFleetIcon.UITask.Tactical);
		tacticalIcon.setVisible(false);
		
	}
	
	/// <summary>
	/// Finds core and targetbox itself if they are null, so it can run before Initialise. The ship
	/// is removed from every faction list before being re-added, so a faction change leaves no
	/// entries in the old faction's lists.
	/// </summary>
	public void setFaction(Mechanics.Factions fact){
		
		if (core == null) {
			core = GameObject.Find ("_CoreScripts").GetComponent<Core>();
		}

		if (targetbox == null) {
			targetbox = GetComponent<BBTargetBox>();
		}
		
		foreach (Core.FactionList fl in core.factionLists) {
			fl.removeFromLists(gameObject);
		}
		
		faction = fact;
		
		setFactionLists(fact);
		setFactionHull();
		myColour = getFactionColour();
		targetbox.setNaturalColour(myColour);
	}
	
	/// <summary>
	/// setFaction assigns faction before calling this, so faction and fact hold the same value on
	/// that path. A station is also added to listStations of its own faction.
	/// </summary>
	public void setFactionLists(Mechanics.Factions fact){
		
		//Enemy and My Faction Lists
		foreach (Core.FactionList fl in core.factionLists) {
			
			if (fl.enemies.Contains(faction)) {
				fl.listEnemy.Add(gameObject);
			}
			
			if (fl.faction == fact) {
				fl.listFaction.Add(gameObject);

				if (hullType == HullTypes.Station)
				{
					fl.listStations.Add (gameObject);
				}
			}
		}
	}

	public bool isLargeHullType ()
	{
		if (hullType == HullTypes.Capital || hullType == HullTypes.Large) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Player ships use the TCN entry in shipMaterials.
	/// </summary>
	public void setFactionHull(){
		
		Material m = null;
		Mechanics.Factions f = faction;
		
		if (hull == null) {
			hull = transform.FindChild("Hull");
		}
		
		if (f == Mechanics.Factions.Player) {
			f = Mechanics.Factions.TCN;
		}
		
		m = getFactionMaterial(f);
		
		// Only logs, so the null material is still assigned to the hull.
		if (m == null) {
			Debug.LogError(gameObject + " no material set for " + f);
		}
		
		hull.renderer.material = m;
	}
	
	/// <summary>
	/// Scans the whole list, so the last entry for a faction wins. Returns null when there is no
	/// entry.
	/// </summary>
	public Material getFactionMaterial(Mechanics.Factions fact){
		
		Material m = null;
		
		foreach (FactionMaterials fm in shipMaterials){
			if (fm.faction == fact) {
				m = fm.material;
			}
		}
		
		return m;
	}
	
	public void getRenderer(){
		meshRenderers = hull.GetComponentsInChildren<Renderer>();
	}
	
	/// <summary>
	/// Visits the same three mount groups as spawnTurrets and must run after it, because
	/// setAttributes reads the spawned child of each mount.
	/// </summary>
	void getWeaponAttributes(){
		
		Transform heavies = ctransform.FindChild("Hull").FindChild("HeavyTurrets");
		if (ctransform.FindChild("Hull").FindChild("HeavyTurrets")) {
			foreach (Transform t in heavies) {
				setAttributes(t);
			}
		}
		
		Transform med = ctransform.FindChild("Hull").FindChild("MediumTurrets");
		if (ctransform.FindChild("Hull").FindChild("MediumTurrets")) {
			foreach (Transform t in med) {
				setAttributes(t);
			}
		}
		
		Transform sml = ctransform.FindChild("Hull").FindChild("SmallTurrets");
		if (ctransform.FindChild("Hull").FindChild("SmallTurrets")) {
			foreach (Transform t in sml) {
				setAttributes(t);
			}
		}
	}
	
	/// <summary>
	/// Limiter and Targeter sit on the mount, while the effect components and TurretThing sit on
	/// the spawned turret.
	/// </summary>
	void setAttributes(Transform turret){
		
		Targeter targeter = turret.GetComponent<Targeter>();
		Limiter limiter = turret.GetComponent<Limiter>();
		Aimer aimer = turret.GetComponent<Aimer>();
		
		// Stats are keyed by the spawned turret's name, which spawnTurret sets to the prefab name;
		// a name missing from core.io.weapons throws KeyNotFoundException. A mount that got no
		// turret has no stats to set.
		if (turret.childCount == 0) return;
		turret = turret.GetChild(0);
		TurretThing turretThing = turret.GetComponent<TurretThing>();
		
		LaserEffect laser = turret.GetComponent <LaserEffect>();
		PrefabShooter shooter = turret.GetComponent<PrefabShooter>();
		FlakEffect flak = turret.GetComponent<FlakEffect>();
		
		
		limiter.m_maximumRange = core.io.weapons[turret.name].maxRange;
		limiter.m_minimumRange = core.io.weapons[turret.name].minRange;
		limiter.m_maxTurnSpeed = core.io.weapons[turret.name].turretTurnSpeed;
		
		// Enum.Parse throws ArgumentException if the stored hullType string is not a HullTypes
		// name. The turretType parse below behaves the same way.
		targeter.m_hullType = (HullTypes)Enum.Parse(typeof(HullTypes), core.io.weapons[turret.name].hullType);
		targeter.isPrecise = core.io.weapons[turret.name].isPrecise;
		
		
		if (turretThing != null) {
			shipAttributes.MP = shipAttributes.MP + core.io.weapons[turret.name].mp;
			turretThing.maxHull = core.io.weapons[turret.name].HP;
			turretThing.turretSize = (TurretThing.TurretSize)Enum.Parse(typeof(TurretThing.TurretSize), core.io.weapons[turret.name].turretType);
			// Only Large and VeryL turrets get their hull filled and are listed as subsystems.
			// Medium and None turrets still add their MP.
			if (turretThing.turretSize == TurretThing.TurretSize.Large || turretThing.turretSize == TurretThing.TurretSize.VeryL) {
				turretThing.initTurretThing();
				subsystems.Add(turret.gameObject);
			}
		}
		
		if (laser != null) {
			// Adds a random 0 to 1 to the pause, so lasers with identical stats fire on different
			// pauses. For example, a firingPause of 2 gives a value from 2 to 3.
			laser.m_firingPause = core.io.weapons[turret.name].firingPause + UnityEngine.Random.Range(0f,1f);
			laser.m_bulletLifetime = core.io.weapons[turret.name].bulletLifetime;
			laser.energyDrain = core.io.weapons[turret.name].energyDrain;
			laser.sdamage = core.io.weapons[turret.name].sdamage;
			laser.hdamage = core.io.weapons[turret.name].hdamage;
			laser.maxRange = core.io.weapons[turret.name].maxRange;
			laser.speed = core.io.weapons[turret.name].bulletSpeed;
		}
		
		if (shooter != null) {
			shooter.m_firingPause = core.io.weapons[turret.name].firingPause;
			shooter.m_bulletLifetime = core.io.weapons[turret.name].bulletLifetime;
			shooter.energyDrain = core.io.weapons[turret.name].energyDrain;
			shooter.m_sdamage = core.io.weapons[turret.name].sdamage;
			shooter.m_hdamage = core.io.weapons[turret.name].hdamage;
			shooter.burst = core.io.weapons[turret.name].burst;
			shooter.burstPause = core.io.weapons[turret.name].burstPause;
			shooter.m_chanceToHit = core.io.weapons[turret.name].chanceToHit;
			
			// Only PrefabShooter turrets feed a projectile speed to the Aimer.
			aimer.m_projectileSpeed = core.io.weapons[turret.name].bulletSpeed;
		}
		
		if (flak != null) {
			
			flak.sdamage = core.io.weapons[turret.name].sdamage;
			flak.hdamage = core.io.weapons[turret.name].hdamage;
			flak.m_firingPause = core.io.weapons[turret.name].firingPause;
			flak.m_bulletLifetime = core.io.weapons[turret.name].bulletLifetime;
		}
	}
	
	//Update & Other
	void Update(){
		positionTacticalIcon();
	}
	
	/// <summary>
	/// Each tick adds maxEnergy/250, clamped to maxEnergy. With maxEnergy 500 that is 2 per tick,
	/// so an empty ship refills in 250 ticks.
	/// </summary>
	void RechargeStats(){
		
		if (shipAttributes.curEnergy <= shipAttributes.maxEnergy) {
			shipAttributes.curEnergy = shipAttributes.curEnergy + (shipAttributes.maxEnergy/250f);
			shipAttributes.curEnergy = Mathf.Clamp (shipAttributes.curEnergy,0,shipAttributes.maxEnergy);
		}
		
		if (fleetIcon != null) {
			fleetIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
		if (tacticalIcon != null) {
			tacticalIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
		if (carrierIcon != null) {
			carrierIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
		
		// The bar shows shield plus hull over their combined maximums. For example, shield 0 of
		// 100 with hull 150 of 300 gives 0.375.
		if (!targetbox.noBars)
		targetbox.ebHPimageFill.fillAmount = (shipAttributes.curShield + shipAttributes.curHull)/(shipAttributes.maxShield + shipAttributes.maxHull);
	}
	
	
	/// <summary>
	/// Keeps the icon at least 20 pixels inside the screen. When the ship is behind the camera (z
	/// &lt; 0), both lower bounds rise to the upper bounds, pinning the icon to the top-right. On a
	/// 1920x1080 screen that puts it at (1900, 1060).
	/// </summary>
	public void positionTacticalIcon ()
	{
		if (tIconTransform) {

			float xadj = 20f;
			float yadj = 20f;

			if (targetbox.screenPoint.z < 0) {
				
				xadj = Screen.width-20;
				yadj = Screen.height-20;
			}

			tIconTransform.position = new Vector3(Mathf.Clamp(targetbox.screenPoint.x, xadj, Screen.width-20), Mathf.Clamp(targetbox.screenPoint.y, yadj, Screen.height-20));
			// The alert icon sits exactly on the tactical icon.
			tAIconTransform.position = tIconTransform.position;
		}
	}
	
	public void uiAlert (UIAlert.AlertType at)
	{
		tacticalAlertIcon.alert(at);
	}

	
	/// <summary>
	/// turretTransforms is rebuilt on each call. Attributes are applied last because they are
	/// looked up by the names set on the spawned turrets.
	/// </summary>
	public void spawnTurrets(){
		turretTransforms  = new List<Transform>();
		Transform heavies = ctransform.FindChild("Hull").FindChild("HeavyTurrets");
		if (ctransform.FindChild("Hull").FindChild("HeavyTurrets")) {
			foreach (Transform t in heavies) {
				setupTurret(t);
			}
		}
		
		Transform med = ctransform.FindChild("Hull").FindChild("MediumTurrets");
		if (ctransform.FindChild("Hull").FindChild("MediumTurrets")) {
			foreach (Transform t in med) {
				setupTurret(t);
			}
		}
		
		Transform sml = ctransform.FindChild("Hull").FindChild("SmallTurrets");
		if (ctransform.FindChild("Hull").FindChild("SmallTurrets")) {
			foreach (Transform t in sml) {
				setupTurret(t);
			}
		}
		
		Transform tubes = ctransform.FindChild("Hull").FindChild("MissileTubes");
		if (ctransform.FindChild("Hull").FindChild("MissileTubes")) {
			foreach (Transform t in tubes) {
				setupPod(t);
			}
		}

		getWeaponAttributes();
	}

	/// <summary>
	/// Each tube child adds MP in getMPtotal and makes setupFleetGridIcon pick the missile icon.
	/// </summary>
	void setupPod(Transform pod)
	{
		MissileLauncher ml = pod.GetComponent<MissileLauncher>();
		mlauncherList.Add(ml);
	}

	public void launchMissiles()
	{
		foreach (MissileLauncher ml in mlauncherList)
		{
			ml.launchMissile();
		}
	}

	void setupTurret(Transform turret)
	{
		Targeter tar = turret.GetComponent<Targeter>();
		Aimer aim = turret.GetComponent<Aimer>();

		bool gotRandom = false;
		List<Transform> newWeapons = new List<Transform>();

		// A non-zero randomWeapon picks any prefab whose name contains that enum name. If none
		// match, no turret is spawned.
		if (tar.randomWeapon != Targeter.RandomWeapon.None) { 
			gotRandom = true;
			foreach (Transform weapon in core.turretPrefabs) {
				if (weapon.name.Contains(tar.randomWeapon.ToString())){
					newWeapons.Add(weapon);
				}
			}
		} else {
			// This aliases core.turretPrefabs. The list is only read here.
			newWeapons = core.turretPrefabs;
		}

		// On the fixed path, every prefab whose name equals the Targeter's m_Weapon name is
		// spawned onto this mount.
		if (gotRandom && newWeapons.Count > 0) {
			Transform randomWeapon = newWeapons[UnityEngine.Random.Range(0,newWeapons.Count)];
			spawnTurret(turret, aim, randomWeapon);
		} else {
			foreach (Transform t in newWeapons) {
			
				if (t.name == tar.m_Weapon.ToString()){
					spawnTurret(turret, aim, t);
				}
			}
		}

		// Targeter and Limiter are recorded even when no turret was spawned. setAttributes later
		// returns early for such a childless mount.
		targeterList.Add(tar);
		limiterList.Add(turret.GetComponent<Limiter>());
	}

	/// <summary>
	/// Empties the lists that Initialise and spawnTurrets append to, so a ship reused by the pool
	/// does not keep entries from its previous spawn.
	/// </summary>
	void OnSpawned()
	{
		subsystems.Clear ();
		targeterList.Clear ();
		limiterList.Clear ();
		mlauncherList.Clear ();
		forcefields.Clear ();
	}
	
	void spawnTurret(Transform turret, Aimer aimer, Transform turretPrefab)
	{
		// Spawns at the mount's position and rotation from the "Turrets" pool.
		Transform newTurretObj = PathologicalGames.PoolManager.Pools["Turrets"].Spawn(turretPrefab, turret.transform.position, turret.transform.rotation);
		TurretThing tt = newTurretObj.GetComponent<TurretThing>();
		turretThings.Add (newTurretObj.gameObject, tt);
		newTurretObj.transform.parent = turret;
		newTurretObj.transform.localScale = turret.transform.localScale;
		// Renaming to the prefab name gives setAttributes the key it uses to look up
		// core.io.weapons.
		newTurretObj.name = turretPrefab.name;
		core.SetLayerRecursively(newTurretObj.gameObject, gameObject.layer);
		
		// The turret prefab must have Body and Body/Barrel children. Otherwise Find returns null
		// and .gameObject throws NullReferenceException.
		aimer.m_gunObject = newTurretObj.transform.Find("Body/Barrel").gameObject;
		
		aimer.m_optionalSwivel = newTurretObj.transform.Find("Body").gameObject;
		
		if (aimer.m_optionalSwivel.transform.Find("Shields")){
			
			GameObject field = aimer.m_optionalSwivel.transform.Find("Shields").gameObject;
			
			// The Forcefield is added to the ship itself, not to the turret, so the ship gains one
			// component per shielded turret.
			Forcefield ff = gameObject.AddComponent<Forcefield>();
			ff.Field = field;
			
			forcefields.Add (ff);
		}
		
		turretTransforms.Add (newTurretObj);
	}

	/// <summary>
	/// Returns the largest Limiter maximum range, or 0 when there are no limiters. For example,
	/// ranges 800 and 1200 give 1200.
	/// </summary>
	public float getMaxWeaponsRange ()
	{
		float f = 0;
		foreach (Limiter l in limiterList) {
			if (l.m_maximumRange > f) {
				f = l.m_maximumRange;
			}
		}
		return f;
	}

	public void enableWingTurrets (bool shallI)
	{

		enableTurrets (shallI);
		
		// Every wing member must be registered in core.things, or the indexer throws
		// KeyNotFoundException.
		foreach (GameObject ship in formation.wing){
			core.things[ship].enableTurrets(shallI);
		}
	}
	
	/// <summary>
	/// Turning off the Targeter and Limiter components stops target selection and limiting on every
	/// mount of this ship.
	/// </summary>
	public void enableTurrets (bool shallI)
	{
		foreach (Targeter t in targeterList){
			t.enabled = shallI;
		}
		
		foreach (Limiter l in limiterList){
			l.enabled = shallI;
		}
	}

	public void setCamera ()
	{
		// Docked ships leave the camera unchanged.
		if (movement.shipState == Move.ShipState.Docked) {
			return;
		}

		if (faction == Mechanics.Factions.Player){
			showOrdersPanel();

		}

		// The HUD text shows only when the orbit target changes, not when re-selecting the same
		// ship.
		if (core.camerawork._target != gameObject) {
			core.ux.displayHUDText("[00FF00][CAMERA] [-]Orbitcam: "+shipAttributes.description);
		}
		core.camerawork.isCamLocked = true;
		
		core.orders.battlegridDown();

		// Tiny hulls lock the camera but are not orbited.
		if (hullType != HullTypes.Tiny) {
			core.camerawork.doOrbit (gameObject);
		}
	}
	
	/// <summary>
	/// Removes the fleet icon from core.allIcons and destroys the two icon objects this ship
	/// instantiated.
	/// </summary>
	public void destroyIcons ()
	{
		core.allIcons.Remove (fleetIcon);
		Destroy(_tacticalIcon);
		Destroy(_tacticalAlertIcon);
	}
	
	public void setupFleetGridIcon (GameObject _fi)
	{
		
		// Skips setup when this faction has no detached grid or no icon was passed, leaving
		// fleetIcon unchanged.
		if (core.getDetachedGrid(faction) == null || _fi == null) {
			return;
		}

		_fleetIcon = _fi;
		fleetIcon = _fleetIcon.GetComponent<UIFleetIcon>();

		if (mlauncherList.Count > 0) {
			fleetIcon.setShip(myColour, UIFleetIcon.IconType.MissileWithBar, UIFleetIcon.UITask.Fleet);
		} else {
			fleetIcon.setShip(myColour, UIFleetIcon.IconType.WithBar, UIFleetIcon.UITask.Fleet);
		}
		core.allIcons.Add (fleetIcon);
	}
	
	
	public void showOrdersPanel(){
		core.hideAllLines();
		core.orders.updatePanel(gameObject);
	}
	
	public void assessTargets(){
		
		// A target counts as gone when it is null or its hull is at or below 0. The target must be
		// registered in core.things, or the lookup throws.
		if (movement.currentTarget == null || core.things[movement.currentTarget].shipAttributes.curHull <= 0) {
			
			if (movement.autoAttack) {	
				
				// With autoAttack on, resumeNormal runs only if no new target is found.
				if (mechanics.autoEngageTarget(true) == null) {
					resumeNormal();
				}
			}
			else
			{
				resumeNormal();
			}
		}
		
		// Turrets re-assess on every call, whether or not the ship's own target changed.
		assessTurretTargets();
	}
	
	/// <summary>
	/// Ships that are not wing leaders do nothing here. Fighter leaders return home. Other leaders
	/// form up, and non-player leaders also get a patrol route first.
	/// </summary>
	public void resumeNormal(){
	
		if (isFighter && isWingLeader){
			movement.wingReturnHome();
		}
		if (!isFighter && isWingLeader){
			//Player doesn't need this.

			if (faction != Mechanics.Factions.Player) {
				mechanics.createPatrolRoute();
			}

			movement.packFormUp();
			
		}
	}
	
	public void assessTurretTargets(){
		
		foreach (Targeter t in targeterList){
			t.assessTarget();
		}
	}

	/// <summary>
	/// Returns true only when hull is already at or below 0 on entry. A hit that drops the hull to
	/// 0 still returns false, and the next hit returns true. Shield overflow is not carried into
	/// the hull, but once the shield reaches 0 the same call applies hdamage in full. For example,
	/// shield 10, sdamage 30 and hdamage 50 leave the shield at -20 and take 50 off the hull.
	/// </summary>
	public bool damageShip(float sdamage, float hdamage){
		if (isInvincible) {
			return false;
		}

		if (shipAttributes.curShield > 0) {

			shipAttributes.curShield -= sdamage;
			if (!targetbox.noBars)
			targetbox.ebHPimageFill.fillAmount = (shipAttributes.curShield + shipAttributes.curHull)/(shipAttributes.maxShield + shipAttributes.maxHull);
			updateBars();
			if (shipAttributes.curShield > 0) {
				
				return false;
			}
		}

		if (shipAttributes.curShield <= 0 && shipAttributes.curHull > 0){
			shipAttributes.curHull -= hdamage;
			if (!targetbox.noBars)
			targetbox.ebHPimageFill.fillAmount = (shipAttributes.curShield + shipAttributes.curHull)/(shipAttributes.maxShield + shipAttributes.maxHull);
			updateBars();
			return false;
		}
		
		if (shipAttributes.curHull <= 0){
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same ratio as the target box, (curShield + curHull) / (maxShield + maxHull).
	/// </summary>
	private void updateBars ()
	{
		if (MISSIONBAR != null) {
			MISSIONBAR.fillAmount = (shipAttributes.curShield + shipAttributes.curHull)/(shipAttributes.maxShield + shipAttributes.maxHull);
		}

		if (fleetIcon != null) {
			fleetIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
		if (tacticalIcon != null) {
			tacticalIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
		if (carrierIcon != null) {
			carrierIcon.sethealth(shipAttributes.curShield + shipAttributes.curHull,shipAttributes.maxShield + shipAttributes.maxHull);
		}
	}

	/// <summary>
	/// Ships with no energy capacity (maxEnergy 0) may always fire and are not drained. Otherwise a
	/// drain that would leave 0 or less is refused and energy stays unchanged. For example, 5
	/// energy cannot pay a drain of 5.
	/// </summary>
	public bool drainEnergy(float eDrain){
		if (shipAttributes.maxEnergy == 0) {
			return true;
		}

		if ((shipAttributes.curEnergy - eDrain) <= 0){

			return false;
		}
		
		shipAttributes.curEnergy -= eDrain;
		
		return true;
	}
	
	public float getHull(){
		return shipAttributes.curHull;
	}
	
	public float getShield(){
		return shipAttributes.curShield;
	}
	
	public float getMaxHull(){
		return shipAttributes.maxHull;
	}
	
	public float getMaxShield(){
		return shipAttributes.maxShield;
	}
}
