/*
 * Runs one ship's combat behaviour and its on-screen aids: visibility by camera distance, move and
 * attack markers, range rings, target selection, turret firing, damage, and teardown. Start caches
 * the scene's Core, AACore and this object's Thing, builds the move marker and two lines, switches
 * turrets on and registers a range check, so every other method assumes Start has run. Update then
 * runs each frame until isEnabled is cleared. Targets come from getEnemyShipList, which the
 * autoEngageTarget overloads and engageTarget draw on before handing the choice to the ship's
 * movement. takeDamage leads to destroyShip, despawnShip returns a ship to the pool, and OnSpawned
 * resets state for its next life.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static ABLineMaker;

using static ABCoreOrders;

using Holoville.HOTween;
using Object = UnityEngine.Object;


using PathologicalGames;



public class Mechanics : MonoBehaviour {
	//calculated stuff to look after	
	public GameObject target;
	/// <summary>
	/// When set, getEnemyShipList starts from targetList, but returnFire and autoTarget are checked
	/// after it and replace that list when they are also set.
	/// </summary>
	public bool manualTarget;
	/// <summary>
	/// Checked last in getEnemyShipList, so it outranks manualTarget and returnFire; Start sets it
	/// true for every faction.
	/// </summary>
	public bool autoTarget;
    /// <summary>
    /// These three are filled in Start, bbcore and aacore by scene object name; if either named
    /// object is missing, the GetComponent call on the null result throws.
    /// </summary>
    private Core bbcore;
    private AACore aacore;
    private Thing thing;

	[HideInInspector] public bool allTurretsFiring;
    /// <summary>
    /// updateCircles sizes the weapons ring to half of this value on both axes, so 400 gives a 200
    /// by 200 ring.
    /// </summary>
    [HideInInspector] public float weaponsRange;
	/// <summary>
	/// Copied from the ship attributes in Start; the hull-type overload of autoEngageTarget starts
	/// its nearest-target search with this radius.
	/// </summary>
	[HideInInspector] public float scanRange;
	/// <summary>
	/// While true for a player ship with the battle grid shown, Update refreshes the range rings
	/// every frame.
	/// </summary>
	public bool GUIOnMe;
	/// <summary>
	/// Created in Start from a prefab; its active flag is the value of showMovePoint.
	/// </summary>
	private GameObject movePointCircle;
    private UnityEngine.UI.Image movePointImage;
	private RectTransform mpTransform;
	private GameObject GridRef;
	public GameObject lastShooter;
    /// <summary>
    /// Created in Start in the dimmed player colour, filled by drawTravelPathLine and handed back
    /// to the line maker in destroyShip.
    /// </summary>
    public TLLine travelPathLine;


    
	//link to the aa line drawer
	public TLLine attackLine;
	/// <summary>
	/// Holds the last value given to setShipVisible; Update compares it with the camera range so it
	/// only switches renderers when the state has to change.
	/// </summary>
	[HideInInspector] public bool isVisible = true;
	private bool alm;
	/// <summary>
	/// Set by lowerShields so the forcefield renderers are switched off only once.
	/// </summary>
	[HideInInspector] public bool shieldsDown;
	
	/// <summary>
	/// The list used when manualTarget is set; OnSpawned clears it, and the autoEngageTarget
	/// overloads hide it behind a local of the same name.
	/// </summary>
	public List<GameObject> targetList;
	public List<GameObject> targetedByList;
	public bool returnFire;
	
	/// <summary>
	/// The setter passes the value to every launcher in thing.mlauncherList, so it needs the thing
	/// reference that Start assigns.
	/// </summary>
	public bool autoLaunchMissiles {
		get { return alm; }
		set { 
			alm = value;
			foreach(MissileLauncher launcher in thing.mlauncherList)
			{
				launcher.autoFire = value;
			}
		}
	}

    //set which of this ship's attributes/abilities can be targeted
    public bool targetShields;
    /// <summary>
    /// Start sets all four of these true whatever the faction.
    /// </summary>
    public bool targetHull;
    public bool targetWeapons;
    public bool targetEngines;
    //set which attribuates this ship attempt to repair
    public bool repairShields;
    public bool repairHull;
    public bool repairWeapons;
    public bool repairEngines;

    /// <summary>
    /// Order matters: references are cached first, shipSize is read from the Hull renderer before
    /// it sizes the move marker, and the renderers are collected before any visibility change.
    /// </summary>
    void Start () 
	{
        
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		thing = GetComponent<Thing>();
		scanRange = thing.shipAttributes.scanRange;
        // Cached for withinRangeOfCamera, which Update calls every frame.
        mainCamera = Camera.main;
        
		HOTween.Init(true, true, true);
		// Only the grid's height and right vector are read, to place the range rings on the grid
		// plane.
		GridRef = bbcore.ux.grid .gameObject;

		allTurretsFiring = false;
		
		//get ship size
		if (transform.FindChild("Hull").renderer)
			thing.shipSize = transform.FindChild("Hull").renderer.bounds.size;
		else if (transform.FindChild("Hull").FindChild("Stern"))
			thing.shipSize = transform.FindChild("Hull").FindChild("Stern").renderer.bounds.size;
		
		//engine trail
		if (transform.FindChild("Trail") != null)
			trail = transform.FindChild("Trail").gameObject;
		
		//go grab our circles for the floating box
		movePointCircle = (GameObject) Instantiate(aacore.prefabs.movePoint);
		movePointImage = movePointCircle.GetComponent<UnityEngine.UI.Image>();
		movePointImage.color = bbcore.playerColour;
		mpTransform = movePointCircle.GetComponent<RectTransform>();
		// The marker is a square 1.3 times the ship's width, so a hull 20 wide gives a 26 by 26
		// marker.
		mpTransform.sizeDelta = new Vector2(thing.shipSize.x * 1.3f, thing.shipSize.x * 1.3f);
		
		//setup the aa lines
		attackLine = aacore.linemaker.createLineGL(bbcore.enemyColour, true);
		travelPathLine = aacore.linemaker.createLineGL(bbcore.playerColourDimmed, true);
        
		
		// Every Forcefield on this object; takeDamage sends a hit to each and lowerShields hides
		// them all.
		Forcefields = GetComponents<Forcefield>();

        getRenderers();
			
		//spawn appropriate turrets
		if (!thing.isFighter)
		{
			// Fighters get no turret setup; initNPC itself does nothing for player ships, which
			// get their turrets switched on just below.
			initNPC();
		}
        updateCircles();
        allTurretsFiring = true;
		// Player ships switch their turrets on here directly, while NPC turrets are switched on
		// through initNPC.
		if (thing.faction == Factions.Player) // player control
		{
			autoTarget = true;
			controlAllTurrets(true);
            
            //set which attrib this ship will allow others to target
            targetHull = true;
            targetShields = true;
            targetEngines = true;
            targetWeapons = true;
		}
		else // npc
		{
			//set which attrib this ship will allow others to target
			targetHull = true;
			targetShields = true;
			targetEngines = true;
			targetWeapons = true;

			autoTarget = true;
		}
		
		if (thing.faction == Factions.AIM)
		{
		    autoTarget=true;
		}

	    // Support craft get no range check; their getEnemyShipList returns asteroids or an empty
	    // list.
	    if (!supportCraft)
	    {
	        // The handle is kept so destroyShip and despawnShip can pass it to RemoveTimer.
	        IRETimer = FF.Time.AddTimer(1, checkInRangeEnemies);
	    }

		isDestroyed = false;

	}

    /// <summary>
    /// Called when the ship comes back from the pool. It clears the destroyed state, both target
    /// lists and the target that the earlier life left behind, and sets the ship up again as Start
    /// did: turrets (not for fighters) and the range check.
    /// </summary>
    public void OnSpawned()
    {
        isDestroyed = false;
        isEnabled = true;
        targetList.Clear();
        targetedByList.Clear();
        // Start ran in the first life only: a ship back from the pool drops its old target and, once
        // its spawner has set it up, turns its turrets and its range check on again.
        if (thing != null)
        {
            // thing is null only when Start has not run yet, in which case Start does this setup
            // itself.
            target = null;
            thing.movement.currentTarget = null;
            if (!thing.isFighter) Invoke("initNPC", 0f);
            // A fresh handle replaces the one despawnShip removed when the ship went back to the
            // pool.
            if (!supportCraft) IRETimer = FF.Time.AddTimer(1, checkInRangeEnemies);
        }
    }

    /// <summary>
    /// The renderers under the Hull child; setShipVisible toggles every one of them.
    /// </summary>
    public Renderer[] meshRenderers;
	/// <summary>
	/// Looked up once by name and reused by later calls to getRenderers.
	/// </summary>
	Transform hull;
	
	public void getRenderers ()
	{
        if (hull == null)
        {
            hull = transform.FindChild("Hull");
        }
		meshRenderers = hull.GetComponentsInChildren<Renderer>();
	}
	
	/// <summary>
	/// Player ships are left as they are; a wing leader also switches on turrets and auto-targeting
	/// for each follower, and each follower needs a Mechanics component.
	/// </summary>
	public void initNPC()
	{
        if (thing.faction != Factions.Player)
        {
            //turn on or off turrets with firing guns
            controlAllTurrets(true);
            setAutoTargeting(true);
            if (thing.isWingLeader)
            {
                foreach (GameObject follower in thing.formation.wing)
                {
                    Mechanics mechs = follower.GetComponent<Mechanics>();
                    mechs.controlAllTurrets(true);
                    mechs.setAutoTargeting(true);
                }
            }
        }
	}

    public bool createPatrolRoute()
    {
        return false;
    }



	/// <summary>
	/// Per frame: range rings, the planned path during a move-wing order, visibility by camera
	/// distance, then the move marker, attack line and stored route.
	/// </summary>
	void Update ()
	{
        // destroyShip and despawnShip clear isEnabled, so a dead or pooled ship does no frame
        // work.
        if (!isEnabled)
        {
            return;
        }
		//update range marker diameter or launch ring diameter
		if (thing.faction == Factions.Player && bbcore.ux.showBattleGrid && GUIOnMe)
		{
			updateCircles();
		}

		if (bbcore.orders.activeOrderInstruction == ActiveOrderInstruction.MoveWing)
		{
            //draw future travel path
            drawTravelPathLine();
		}

        //visibility
        if (thing.hullType != Thing.HullTypes.Station && thing.movement.shipState != Move.ShipState.Invisible)
        {
            // A ship out of range or docked is hidden, and shown again once back in range or while
            // the camera zooms; a small hull 80 away from the camera is hidden, since its limit is
            // 75.
            bool withinRange = withinRangeOfCamera();
            if ((!withinRange && isVisible) || thing.movement.shipState == Move.ShipState.Docked)
            {
                if (thing.meshRenderers[0].isVisible)
                {
                    setShipVisible(false);
                }
            }
            if ((thing.movement.shipState != Move.ShipState.Docked && !isVisible && withinRange) || (thing.movement.shipState != Move.ShipState.Docked && !isVisible && bbcore.camerawork.cameraZooming))
            {
                if (!thing.meshRenderers[0].isVisible)
                {
                    setShipVisible(true);
                }
            }
        }
        else if (thing.movement.shipState == Move.ShipState.Invisible)
        {
            // An invisible ship is hidden whatever its distance from the camera.
            setShipVisible(false); //ignore the camera range
        }

        if (thing.movement)
        {
            // With the grid hidden or the ship following a leader, all three overlays are turned
            // off.
            if (!bbcore.ux.showBattleGrid || thing.movement.isFollowingWL || thing.movement.isFollowingFL)
            {
                showStoredRoute = false;
                showMovePoint = false;
                showAttack = false;

            }
            else
            {
                //draw attack line
                showAttack = isAttacking();
                
                //draw move point or attack point
                if (thing.faction == Factions.Player && thing.movement.isMoving())
                {
                    // The marker goes on the last queued waypoint, so with three waypoints it uses
                    // index 2; with none it uses the single move point.
                    if (thing.movement.movePoints.Count > 0)
                    {
                        drawMovePoint(thing.movement.movePoints[thing.movement.movePoints.Count - 1]);
                    }
                    else
                    {
                        drawMovePoint(thing.movement.movePoint);
                    }

                    // While the ship attacks, the attack line is shown instead of the move marker.
                    showMovePoint = !isAttacking();
                }
                else
                    showMovePoint = false;

                if (bbcore.orders.showBattleGrid != showStoredRoute)
                    showStoredRoute = bbcore.orders.showBattleGrid;
            }
            
        }
	}

    /// <summary>
    /// Does nothing when Start found no Trail child.
    /// </summary>
    public void setTrailActive (bool amI)
	{
		if (trail != null)
			trail.SetActive(amI);
	}
	
	/// <summary>
	/// Renderers are collected again if the array is empty; the trail is only turned back on when
	/// the ship's movement reports it available.
	/// </summary>
	public void setShipVisible (bool amI)
	{
	    if (meshRenderers.Length <= 0)
	    {
	        getRenderers();
	    }
	    
		if (!amI)			
			setTrailActive(false);
		else if (thing.movement.isAvailable())
			setTrailActive(true);

		isVisible = amI;
		foreach (Renderer meshRenderer in meshRenderers)
		{
		    meshRenderer.enabled = amI;
		}
	}
    
	public bool isAttacking ()
	{
		if ((thing.movement.shipState == Move.ShipState.Attacking || thing.movement.shipState == Move.ShipState.AttackStatic))
		{
            return true;
        }
        return false;
    }
    
    float distanceFromCamera;
    Camera mainCamera;

	/// <summary>
	/// Cut-offs are 75 for small hulls, 130 for medium and 160 for the rest: a medium hull at 140
	/// is out of range, a capital ship at 140 is not.
	/// </summary>
	public bool withinRangeOfCamera ()
	{
		distanceFromCamera = Vector3.Distance(thing.ctransform.position, mainCamera.transform.position);

        if (thing.hullType == Thing.HullTypes.Small && distanceFromCamera > 75)
        {
            return false;
        }
        if (thing.hullType == Thing.HullTypes.Medium && distanceFromCamera > 130)
        {
            return false;
        }
        // This check applies to every hull type, so small and medium hulls are also limited by
        // their lower limits above.
        if (distanceFromCamera > 160)
        {
            return false;
        }
		return true;
	}


    /// <summary>
    /// Meant to make the ship fire at everything.
    /// </summary>
    public void packAttack()
	{
        // The bool overload with true, so the ship switches to auto-attack and engages the nearest
        // valid enemy.
        autoEngageTarget(true);
	}

    /// <summary>
    /// If there are enemies in the IRE ring, turn on the turrets until there are not.
    /// </summary>
    public void checkInRangeEnemies ()
	{
		// Turrets stay on while any enemy lies within 750 of this ship, or while an enemy missile
		// launch is detected.
		bool enemiesInRange = targetsInRange(thing.ctransform.position);
		thing.enableTurrets(enemiesInRange);
	}

	public void packAttackTarget(GameObject target)
	/*
	 * Attacks the target of whoever's winging it up, but can also be used stand-alone
	 *
	 * IN: The target to attack 
	 * OUT: 
	 */
	{
		// A leader or a ship outside a formation forms its pack up and engages; a follower passes
		// the call to its wing leader, which then runs this branch.
		if (thing.formation.position == Formation.Position.Wingleader || thing.formation.position == Formation.Position.None)
		{
            thing.movement.packFormUp();
            engageTarget(target);
		}
		else
		{
            GameObject wl = thing.formation.wingLeader;
            bbcore.things[wl].mechanics.packAttackTarget(target);
		}
	}
	
	/// <summary>
	/// Clears any pending order instruction and stamps the time before handing this ship to the
	/// orders system as the target.
	/// </summary>
	public void setPlayerTarget ()
	{
		bbcore.orders.activeOrderInstruction = ActiveOrderInstruction.None;
		bbcore.orders.afterOrderTime = Time.time;
		bbcore.orders.SetTarget(gameObject);
	}

	/// <summary>
	/// With the grid hidden the rings are always hidden, whatever the caller asked.
	/// </summary>
	public void hideLines (bool shallI)
	{
		if (!bbcore.ux.showBattleGrid)
			shallI = true;
		drawWeaponsCircle(!shallI);
		drawScanRing(!shallI);
	}
	
	//AA Lines
	
	public bool showMovePoint
	{
		set
		{
			// Non-player ships never show a marker; the active flag is only written when it
			// changes.
			if (thing.faction != Factions.Player)
				value = false;
			if (movePointCircle.active != value)
				movePointCircle.active = value;
		}
		get
		{
			return movePointCircle.active;
		}
	}
	
	public bool showStoredRoute
	{
		set
		{
		    // Only player ships switch the line; the getter reports false while the line has no
		    // points, even if it is active.
		    if (thing.faction == Factions.Player && travelPathLine.active != value)
				travelPathLine.active = value;
		}
		get
		{
            if (travelPathLine.points.Count > 0)
            {
                return travelPathLine.active;
            }
		    return false;
		}
	}
	
	public bool showAttack
	{
		set
		{
			// Each true assignment redraws the line, so Update's per-frame assignment keeps it
			// animated.
			if (thing.faction == Factions.Player)
			{
				if (attackLine.active != value)
					attackLine.active = value;
				if (value)
					drawAttack();
			}
		}
		get
		{
            return attackLine.active;
		}
	}

	public void showWeaponsRange (bool showIt)
	{
		drawWeaponsCircle(showIt);
	}

	public void showScanRing (bool showIt)
	{
		drawScanRing(showIt);
	}

	//unit weapons range circles
	public void updateCircles ()
	//update the Battlegrid line based on turret / ship range
	{
		// Start calls this before anything else may have initialised the thing, so the transform
		// is set up here if needed.
		if (thing.ctransform == null)
			thing.Initialise();
		
		// The ship's position flattened onto the grid's height.
		Vector3 point1 = new Vector3(thing.ctransform.position.x, GridRef.transform.position.y, thing.ctransform.position.z);
		Vector3 dir1 = GridRef.transform.right;

		// During a move-wing order the rings are centred on the predicted move point instead of
		// the ship.
		if (bbcore.orders.activeOrderInstruction == ActiveOrderInstruction.MoveWing)
		{ 
			point1.x = bbcore.orders.predictedMovePoint.x;
			point1.y = GridRef.transform.position.y;
			point1.z = bbcore.orders.predictedMovePoint.z;
		}

        // The rings belong to the core's grid and not to this ship, so each call moves them to
        // whichever ship made it.
        bbcore.ux.aagrid.wtransform.sizeDelta = new Vector2 (weaponsRange * 0.5f, weaponsRange * 0.5f);
        bbcore.ux.aagrid.wtransform.position = point1;


        // Missile rings use half the first launcher's loaded missile ranges, so a minimum of 100
        // and a maximum of 600 give 50 and 300; without a loaded missile they stay as they were.
        if (thing.mlauncherList.Count > 0 && thing.mlauncherList[0].loadedMissile != null)
        {
            float m1Radius = thing.mlauncherList[0].loadedMissile.missileType.minRange / 2;
            float m2Radius = thing.mlauncherList[0].loadedMissile.missileType.maxRange / 2;
            bbcore.ux.aagrid.m1transform.sizeDelta = new Vector2(m1Radius, m1Radius);
            bbcore.ux.aagrid.m1transform.position = point1;
            bbcore.ux.aagrid.m2transform.sizeDelta = new Vector2(m2Radius, m2Radius);
            bbcore.ux.aagrid.m2transform.position = point1; 
        }
	}

	/// <summary>
	/// Needs points already on the line and at least two waypoints; with waypoints A, B, C it
	/// writes A to slot 1, B to slot 2 twice and C to slot 3, leaving slot 0 as it was.
	/// </summary>
	public void drawTravelPathLine()
	{
        if (travelPathLine.points.Count <= 0) return;
        if (thing.movement.movePoints.Count < 2) return;

		Vector3 lineBegin = default(Vector3);
		Vector3 lineEnd = default(Vector3);
		int index = 0;
		foreach (Vector3 point in thing.movement.movePoints)
		{
            if (index == 0)
            {
                lineEnd = point;
            }
            else
            {
                lineBegin = lineEnd;
                lineEnd = point;
                travelPathLine.SetPosition(index, lineBegin);
                travelPathLine.SetPosition(index+1, lineEnd);
            }
            index++;
		}
	}
	

	
	/// <summary>
	/// Draws a moving dash from ship to target: the end sits at fracJourney along the way and the
	/// start 0.45 behind it, so 0.8 gives a dash from 35% to 80%.
	/// </summary>
	public void drawAttack ()
	{
		// Without a live target the line keeps its last positions.
		if (thing.movement.currentTarget == null || thing.movement.currentTarget.active == false)
			return;
		Vector3 lineEnd = Vector3.Lerp(thing.ctransform.position, bbcore.things[thing.movement.currentTarget].ctransform.position, bbcore.fx.fracJourney);
        float startFrac = bbcore.fx.fracJourney - 0.45f;
		Mathf.Clamp(startFrac, 0, 1);
	    // Vector3.Lerp clamps its fraction, so a start of 0.2 minus 0.45 puts the dash's start at
	    // the ship itself.
	    Vector3 lineStart = Vector3.Lerp(thing.ctransform.position, bbcore.things[thing.movement.currentTarget].ctransform.position, startFrac);

        attackLine.SetPosition(0,lineStart);
        attackLine.SetPosition(1,lineEnd);
	}
	
	
	/// <summary>
	/// The missile rings are only switched for ships with launchers; each flag is only written when
	/// it changes.
	/// </summary>
	private void drawWeaponsCircle (bool visible)
	{
        if (bbcore.ux.aagrid.wtransform.active != visible)
            bbcore.ux.aagrid.wtransform.active = visible;
        if (thing.mlauncherList.Count > 0)
	    {
            if (bbcore.ux.aagrid.m1transform.active != visible)
                            bbcore.ux.aagrid.m1transform.active = visible;
                        if (bbcore.ux.aagrid.m2transform.active != visible)
                            bbcore.ux.aagrid.m2transform.active = visible; 
	    }
        
		}
	
	private void drawScanRing (bool visible)
	{
        visible = false;
	}

	public void drawMovePoint (Vector3 at)
	{
		mpTransform.position = at;
		// Keeps the marker's colour but copies the alpha from the core effects, which makes it
		// pulse.
		movePointImage.color = new Color(movePointImage.color.r, movePointImage.color.g, movePointImage.color.b, bbcore.fx.alphaFloat);
	}
    
    

	/// Damages the ship, checking for shield level.
	public void takeDamage (float sdamage, float hdamage, Vector3 point)
	{

	    // An NPC that is not a station and not yet attacking rallies its pack: a leader with
	    // followers attacks itself, and a follower rouses its leader unless the leader is already
	    // attacking.
	    if (!isAttacking() && thing.faction != Factions.Player && thing.hullType != Thing.HullTypes.Station)
	    {
	        if (thing.formation.wing.Count > 0)
	        {
	            packAttack();
	        }
	        else if (thing.formation.wingLeader != null && !bbcore.things[thing.formation.wingLeader].mechanics.isAttacking())
	        {
	            bbcore.things[thing.formation.wingLeader].mechanics.packAttack();
	        }
	    }

	    // Random.Range with ints excludes the upper bound, so only 8 or 9 pass and 2 hits in 10
	    // show an effect.
	    if (isVisible && UnityEngine.Random.Range(0, 10) > 7)
			  thing.fx.spawnHit(point);

		// Damage is applied first, so hull and shield below are the values after this hit.
		thing.damageShip(sdamage,hdamage);
		float hull = thing.getHull();
		float shield = thing.getShield();
		foreach (Forcefield field in Forcefields)
			field.OnHit(point, sdamage / 100, 1);
		if (shield <= 0)
		{
		    lowerShields();	
		}

		// The isDestroyed check means hits that arrive after death do not start a second teardown.
		if (hull <= 0)
		{
		    if (!isDestroyed)
		    {
		        destroyShip();
		    }
			return;			
		}


	}
    
	/// <summary>
	/// Set by destroyShip and despawnShip and cleared by Start and OnSpawned; autoEngageTarget
	/// skips ships that have it set.
	/// </summary>
	public bool isDestroyed;

    void lowerShields ()
    {
        if (!shieldsDown)
        {
            foreach (Forcefield field in Forcefields)
            {
                field.Field.renderer.active = false;
            }
            shieldsDown = true;
        }
    }
    
    
	/// <summary>
	/// The flag is set first so nothing called during teardown starts it again; then come the
	/// mission callback, the lines, other ships' targets, the turrets, this ship's missiles,
	/// bookkeeping, core removal, the timer and the effects.
	/// </summary>
	public void destroyShip ()
	{	
		if (isDestroyed)
			return;

		isDestroyed = true;

	    thing.movement.isFollowingWL = false;
        thing.movement.isFollowingFL = false;
        thing.movement.autoAttack = false;
        

		// The mission callback runs before any teardown, while the ship is still registered.
		if (thing.MISSION_ACTION != null)
			thing.MISSION_ACTION();

		//turn off colliders to prevent loops
		thing.targetbox.disable();

		//destroy the ship lines
		aacore.linemaker.destroyLine(attackLine);
		aacore.linemaker.destroyLine(travelPathLine);

		// Every ship reassesses its turret targets, and any ship whose current target is this one
		// is reported to the AI.
		foreach (GameObject ship in bbcore.allShips)
		{
            Thing otherShip = bbcore.things[ship];
            otherShip.assessTurretTargets(); //this methodology is not perfect, but i'll take the perf win for now.

			if (bbcore.things[ship].movement.currentTarget == gameObject)
			{
				bbcore.ai.TargetDestroyed(ship);
			}
		}
        foreach (TurretThing turret in thing.turretThings.Values)
        {
            if (turret.targetbox != null)
            {
                turret.targetbox.enabled = false;
            }
        }
        foreach (Transform pooledTurret in thing.turretTransforms)
        {
            // Turret transforms go back to the Turrets pool; the dictionary of turret things is
            // cleared further down.
            PoolManager.Pools["Turrets"].Despawn(pooledTurret);
        }

	    //destroy any lingering missiles
        foreach (MissleFire missile in bbcore.allMissiles.ToArray())
        {
            // The loop runs over an array copy, so allMissiles can change while the missiles fired
            // by this ship are destroyed.
            if (missile.tthing == thing)
            {
                missile.destroyMissile(true);
            }
        }
        //save the world
        thing.turretThings.Clear();
	    isEnabled = false;
	    thing.movement.clearMovePoints();
		hideLines(true);
		controlAllTurrets(false);

	    // The audio cue plays only when the core's enemy list for this ship's faction holds this
	    // ship.
	    if (Core.instance.getEnemyList(thing.faction).Contains(gameObject))
	    {
	        F3DAudioController.instance.EnemyDestroyed();
	    }
        if (thing.isFighter)
        {
            // A fighter lowers its home carrier's wingsLaunched count, so the carrier must have a
            // Carrier component.
            thing.formation.homeCarrier.GetComponent<Carrier>().wingsLaunched--;
        }

        if (thing.formation.flotillaLeader)
        {
            bbcore.things[thing.formation.flotillaLeader].formation.flotilla.Remove(gameObject);
        }

		if (thing.flotilla)
		{
		    thing.flotilla.destroyShip(thing.flotillaShip);
		}
		
		// While the flotilla has live wings, its first live ship leads it and the other wing leaders follow it.
		if (thing.flotilla && thing.flotilla.flotillaWingsLive.Count > 0 && thing.flotilla.flotillaWingsLive[0].wing[0].shipReal)
		{
            // Checked after the flotilla's destroyShip call, so the live wings read here are the
            // ones that call leaves behind.
            thing.flotilla.setupRealFlotillaLeader();
		}
	    
        // The range check timer is removed right after the core forgets the ship.
        bbcore.removeFromExistence(gameObject);
        FF.Time.RemoveTimer(IRETimer);

	    Destroy(thing._fleetIcon);

        thing.destroyIcons();
        thing.fx.DestroyShip();
	}

    /// <summary>
    /// Pool variant of destroyShip: no mission callback, no retargeting of other ships, no line or
    /// missile cleanup and no sound; it returns the flotilla record with shipReal cleared.
    /// </summary>
    public AAFlotilla.FlotillaShip despawnShip()
    {

        isDestroyed = true;

        thing.movement.isFollowingWL = false;
        thing.movement.isFollowingFL = false;
        thing.movement.autoAttack = false;

        thing.movement.shipState = Move.ShipState.None;
        thing.targetbox.showTargetBox = false;
        thing.targetbox.showHPBar = false;
        thing.targetbox.destroyHeightIndicator();
        thing.targetbox.enabled = false;
        foreach (TurretThing turret in thing.turretThings.Values)
        {
            if (turret.targetbox != null)
            {
                turret.targetbox.enabled = false;
            }
        }
        foreach (Transform pooledTurret in thing.turretTransforms)
        {
            PoolManager.Pools["Turrets"].Despawn(pooledTurret);
        }

        if (thing.formation.flotillaLeader)
        {
            bbcore.things[thing.formation.flotillaLeader].formation.flotilla.Remove(gameObject);
        }

        //save the world
        thing.turretThings.Clear();
        isEnabled = false;
        thing.movement.clearMovePoints();
        hideLines(true);
        controlAllTurrets(false);

        bbcore.removeFromExistence(gameObject);
        
        thing.destroyIcons();

        if (thing.wingIconContainer != null)
            thing.wingIconContainer.ship = null; //i'm not destroying it but there's no need to waste an object.



        FF.Time.RemoveTimer(IRETimer);
        thing.flotillaShip.shipReal = null;
        // Reparented under the core before the ship goes back to the Ships pool.
        transform.parent = Core.instance.ctransform;
	    PoolManager.Pools["Ships"].Despawn(transform);
        return thing.flotillaShip;
	}
	
	
	public float getHull ()
	{
		return thing.shipAttributes.curHull;
	}

	public float getShield ()
	{
		return thing.shipAttributes.curShield;
	}

	/// Tests whether there are any targets within a set range from the specified vector. Used primarily for IRE ring.
	public bool targetsInRange (Vector3 testVector)
	{
		// The enemyList field is overwritten on each call.
		enemyList = getEnemyShipList();
        // With no enemies listed, only an enemy missile launch can report a target in range.
        if (enemyList.Count == 0)
            return enemyMissileLaunchDetected();
		// The radius is fixed at 750 whatever the ship's weapons: an enemy 700 away returns true
		// at once.
		float checkRange = 750;
		foreach (GameObject enemy in enemyList)
		{
            // Null entries are logged and skipped, not removed.
            if (enemy == null)
            {
                Debug.LogError("NULL REFERENCE IN ENEMY LIST");
                continue;
            }
		    // Registered ships are measured by their cached transform; other objects, such as
		    // entries of the asteroid list a mining support craft gets, by their own transform.
		    if (bbcore.things.ContainsKey(enemy))
		    {
                float dist = Vector3.Distance(bbcore.things[enemy].ctransform.position, testVector);
                if (dist <= checkRange)
                {
                    return true;

                }
		    }
		    else
		    {
                float dist = Vector3.Distance(enemy.transform.position, testVector);
                if (dist <= checkRange)
                {
                    return true;

                }
		    }
            
            
		}
        return enemyMissileLaunchDetected();
	}
    
	public List<GameObject> getEnemyMissiles ()
	{
		return bbcore.getMissiles(thing.faction);
	}
	
	public bool enemyMissileLaunchDetected ()
	{
		return bbcore.enemyMissileLaunchDetected(thing.faction);
	}
	
	public List<GameObject> getEnemyShipList ()
	{
		List<GameObject> list = new List<GameObject>();
	    // A mining support craft gets the core's asteroid list object itself, and other support
	    // craft an empty list.
	    if (supportCraft && thing.movement.shipState == Move.ShipState.Mining)
	    {
	        return bbcore.asteroidList;
	    }

	    if (supportCraft)
	    {
	        return new List<GameObject>();
	    }
        
        // The flags are checked in order and each later one replaces the list, so with
        // manualTarget and autoTarget both set the faction's enemy list wins; the lists are
        // returned, not copied.
        if (manualTarget)
			list = targetList;
		if (returnFire)
		{
			foreach (Core.FactionList fList in bbcore.factionLists)
			{
				if (fList.faction == thing.faction)
					list = fList.listReturn;
			}
		}
		if (autoTarget)
		{
			foreach (Core.FactionList fList in bbcore.factionLists)
			{
				if (fList.faction == thing.faction)
					list = fList.listEnemy;
			}
		}
		return list;
	}
	
    public bool supportCraft;

	/// Automatically gets an attack target. Note: The auto-attack function has been buggy so not to use it
    public GameObject autoEngageTarget (bool setTarget, Thing.HullTypes hullType)
	{
		if (hullType == Thing.HullTypes.Station || hullType == Thing.HullTypes.Medium || hullType == Thing.HullTypes.Capital)
		{
			if (setTarget)
				thing.movement.autoAttack = true;
			List<GameObject> targetList = getEnemyShipList();
			if (targetList.Count == 0)
				return null;
			// The current target is kept while it is still listed and its hull is above 10.
			if (target != null && targetList.Contains(target) && target.GetComponent<Mechanics>().getHull() > 10)
				return target;
			// Waypoints are cleared before the search, even if nothing is found.
			thing.movement.clearMovePoints();
			GameObject closest = null;
			float distance = scanRange;
			foreach (GameObject t in targetList)
			{
				float curDistance = Vector3.Distance(t.transform.position, transform.position);
				if (curDistance < distance)
				{
					// Looks up the target's root object, which must be registered with the core.
					Mechanics targetMechanics = bbcore.things[t.transform.root.gameObject].mechanics;
					if (targetMechanics.getHull() > 10)
					{
						if (thing.movement.currentTarget != t && (bbcore.things[t].hullType == Thing.HullTypes.Medium || bbcore.things[t].hullType == Thing.HullTypes.Capital || bbcore.things[t].hullType == Thing.HullTypes.Station))
						{
							distance = curDistance;
							closest = t;
						}
					}
				}
			}
			if (setTarget)
				target = engageTarget(closest);
			return target;
		}
		else
			return autoEngageTarget(setTarget);
	}
	
	/// <summary>
	/// Keeps a listed target with more than 10 hull, otherwise picks the nearest entry within 1200,
	/// so targets 900 and 400 away give the one at 400.
	/// </summary>
	public GameObject autoEngageTarget (bool setTarget)
	//Finds the closest enemy to shoot and sets it as the new target
	{
		if (setTarget)
			thing.movement.autoAttack = true;
		List<GameObject> targetList = getEnemyShipList();
		if (targetList.Count == 0){
			return null;
		}
		
		//if the target is good don't change
		if (target != null && targetList.Contains(target) && bbcore.things[target].getHull() > 10)
			return target;
		
		thing.movement.clearMovePoints();
		GameObject closest = null;

		float distance = 1200f;
		foreach (GameObject t in targetList)
		{
		    if (t == null)
		    {
		        continue;
		    }
			float curDistance = Vector3.Distance(t.transform.position, thing.ctransform.position);
			if (curDistance < distance)
			{
			    if (bbcore.things.ContainsKey(t.transform.root.gameObject))
			    {
                    Thing targetThing = bbcore.things[t.transform.root.gameObject];
                    // Registered ships are skipped when destroyed, docked or already the movement
                    // target; other objects only need to be closer and not the current target.
                    if (!targetThing.mechanics.isDestroyed && targetThing.movement.shipState != Move.ShipState.Docked && thing.movement.currentTarget != t)
                    {
                        distance = curDistance;
                        closest = t;
                    }
			    }
			    else
			    {
                    if (thing.movement.currentTarget != t)
                    {
                        distance = curDistance;
                        closest = t;
                    }
			    }
				
			}
		}			
		if (setTarget)
			target = engageTarget(closest);
        // Any target, new or kept, stops the ship following its wing leader.
        if (target != null)
        {
            thing.movement.isFollowingWL = false;
        }
		return target;
	}
	
	// Called by the mission, the ship will engage the main target
	// in this case the station 
	public void engageKeyTarget ()
	{
        engageTarget(Core.instance.controller.Stage1Prop.gameObject);
	}

	public void engageTarget()
	{
		List<GameObject> targetList = getEnemyShipList();
		// Returns with nothing changed unless at least one listed object is a registered,
		// available ship; otherwise the loop below keeps drawing random entries until it draws an
		// available one.
		if (targetList.Count == 0 || !targetList.Exists(t => bbcore.things.ContainsKey(t) && bbcore.things[t].movement.isAvailable()))
			return;
		GameObject targetItem = targetList[UnityEngine.Random.Range(0, targetList.Count)];
		while (!bbcore.things[targetItem].movement.isAvailable() ) 
		{
			targetItem = targetList[UnityEngine.Random.Range(0, targetList.Count)];
		}
		target = engageTarget (targetItem);
	}
    
   
    public void gatherFlotilla()
    {
        if (thing == null || thing.flotilla == null || thing.flotilla.flotillaWingsLive == null || thing.flotilla.flotillaWingsLive.Count == 0) return;

        // Only the ship sitting in the first slot of the first live wing gathers the flotilla; it
        // asks the AI to make each qualifying wing's first ship follow it.
        if (thing.flotilla.flotillaWingsLive[0].wing[0].shipReal.gameObject == gameObject)
	    {
            foreach (AAFlotilla.FlotillaWing flotillaWing in thing.flotilla.flotillaWingsLive)
	        {
	            // Skips empty wings, the flotilla leader's own wing (this ship's, the first; the
	            // flotilla's leader field may still name a ship that died this frame), and wings that
	            // belong to a carrier.
	            if (flotillaWing.wing[0] != null && flotillaWing != thing.flotilla.flotillaWingsLive[0] &&
	                flotillaWing.homeCarrier == null)
	                
	            {
	                bbcore.ai.followFlotillaLeader(flotillaWing.wing[0].shipReal.gameObject);
	            }
	            
	        }
	    }
    }
	
	/// <summary>
	/// Returns null for a null or unregistered target and does nothing if it is already the current
	/// one; it does not set the target field, so callers assign the return value.
	/// </summary>
	public GameObject engageTarget (GameObject newTarget) {
		if (newTarget == null || !bbcore.things.ContainsKey(newTarget))
			return null;
		if (thing.movement.currentTarget == newTarget)
			return newTarget;
		
		//setup the new target
		thing.movement.currentTarget = newTarget;
        if (newTarget != null)
        {
            thing.movement.isFollowingFL = false;
        }
		thing.movement.clearMovePoints();
	    // Stations are guarded in the Attacking state; every other hull is attacked directly.
	    if (bbcore.things[newTarget].hullType == Thing.HullTypes.Station)
	    {
	        thing.movement.SetGuard(newTarget, Move.ShipState.Attacking);
	    }
	    else
	    {
	        thing.movement.SetAttack(newTarget);
	    }

	    // After the leader's orders change, the core moves the wing to match; NPCs then also
	    // gather their flotilla.
	    bbcore.moveWing(gameObject);
        
		if (thing.faction != Factions.Player)
		{
		    gatherFlotilla();
		}

        return newTarget;
	}
	


	
	public void setWingMentality(Mentality men)
	{
		// Sets this ship and every follower in its wing to the same mentality.
		mentality = men;
		foreach (GameObject follower in thing.formation.wing)
			bbcore.things[follower].mechanics.mentality = men;
	}
	
	/// <summary>
	/// Every child under the three turret groups must carry a Targeter; both switching flags get
	/// the same value.
	/// </summary>
	public void setAutoTargeting (bool autoTarget)
	{
        if (transform.FindChild("Hull").FindChild("SmallTurrets"))
		{
			foreach (Transform trans in transform.FindChild("Hull").FindChild("SmallTurrets"))
			{
				Targeter targeter = trans.GetComponent<Targeter>();
				targeter.m_switchToClosest = autoTarget;
				targeter.m_switchOnInvalid = autoTarget;
			}
		}
        if (transform.FindChild("Hull").FindChild("MediumTurrets"))
        {
	        foreach (Transform trans in transform.FindChild("Hull").FindChild("MediumTurrets"))
	        {
	            Targeter targeter = trans.GetComponent<Targeter>();
	            targeter.m_switchToClosest = autoTarget;
	            targeter.m_switchOnInvalid = autoTarget;
	        }
        }
        if (transform.FindChild("Hull").FindChild("HeavyTurrets"))
        {
            foreach (Transform trans in transform.FindChild("Hull").FindChild("HeavyTurrets"))
            {
                Targeter targeter = trans.GetComponent<Targeter>();
                targeter.m_switchToClosest = autoTarget;
                targeter.m_switchOnInvalid = autoTarget;
            }
        }

	}

	/// <summary>
	/// Each mount's first child is the cannon, and each of the three weapon kinds present on it
	/// gets the flag; empty mounts are skipped.
	/// </summary>
	public void controlAllTurrets(bool fireTurrets)
	{
		if (thing.hull == null)
		{
			thing.Initialise();
		}	

	    if (transform.FindChild("Hull").FindChild("SmallTurrets"))
		{
			foreach (Transform trans in transform.FindChild("Hull").FindChild("SmallTurrets"))
			{
				if (trans.childCount == 0)
					continue;
				Transform cannon = trans.GetChild(0);
				if (cannon.GetComponent<PrefabShooter>())
				  cannon.GetComponent<PrefabShooter>().m_autoFire = fireTurrets;
				if (cannon.GetComponent<LaserEffect>())
				  cannon.GetComponent<LaserEffect>().m_autoFire = fireTurrets;
				if (cannon.GetComponent<FlakEffect>())
				  cannon.GetComponent<FlakEffect>().m_autoFire = fireTurrets;
			}
		}
        if (transform.FindChild("Hull").FindChild("MediumTurrets"))
        {
	        foreach (Transform trans in transform.FindChild("Hull").FindChild("MediumTurrets"))
	        {
	            if (trans.childCount == 0)
	                continue;
	            Transform cannon = trans.GetChild(0);
	            if (cannon.GetComponent<PrefabShooter>())
	                cannon.GetComponent<PrefabShooter>().m_autoFire = fireTurrets;
	            if (cannon.GetComponent<LaserEffect>())
	                cannon.GetComponent<LaserEffect>().m_autoFire = fireTurrets;
	            if (cannon.GetComponent<FlakEffect>())
	                cannon.GetComponent<FlakEffect>().m_autoFire = fireTurrets;
	        }
        }
        if (transform.FindChild("Hull").FindChild("HeavyTurrets"))
        {
            foreach (Transform trans in transform.FindChild("Hull").FindChild("HeavyTurrets"))
            {
                if (trans.childCount == 0)
                    continue;
                Transform cannon = trans.GetChild(0);
                if (cannon.GetComponent<PrefabShooter>())
                    cannon.GetComponent<PrefabShooter>().m_autoFire = fireTurrets;
                if (cannon.GetComponent<LaserEffect>())
                    cannon.GetComponent<LaserEffect>().m_autoFire = fireTurrets;
                if (cannon.GetComponent<FlakEffect>())
                    cannon.GetComponent<FlakEffect>().m_autoFire = fireTurrets;
            }
        }
	}
	
	/// <summary>
	/// Sets the field and aims every mount's Aimer at it, without going through engageTarget or the
	/// ship's movement.
	/// </summary>
	public void setTarget (GameObject newTarget)
	{
		target = newTarget;
		
		if (transform.FindChild("Hull").FindChild("SmallTurrets"))
		{
			foreach (Transform trans in transform.FindChild("Hull").FindChild("SmallTurrets"))
			{
				trans.GetComponent<Aimer>().m_targetObject = target;
			}
		}
        if (transform.FindChild("Hull").FindChild("MediumTurrets"))
        {
	        foreach (Transform trans in transform.FindChild("Hull").FindChild("MediumTurrets"))
	        {
	            trans.GetComponent<Aimer>().m_targetObject = target;
	        }
        }
        if (transform.FindChild("Hull").FindChild("HeavyTurrets"))
        {
	        foreach (Transform trans in transform.FindChild("Hull").FindChild("HeavyTurrets"))
	        {
	            trans.GetComponent<Aimer>().m_targetObject = target;
	        }
        }
	}

	public enum Factions {
        AIM = 15,
        Player = 14,
        NA = 0,
        TCN = 18,
        INC = 19,
        UPN = 20,
    }

    public bool isEnabled = true;
	
	public enum Mentality { None, Attack, Guard, AggressivePatrol, ShowPatrol, Mining };
    public Mentality mentality;
	/// <summary>
	/// The Trail child found in Start, or null if there is none.
	/// </summary>
	GameObject trail;
    int IRETimer;
    bool showWeaponsCircle;
    Forcefield[] Forcefields;
    /// <summary>
    /// The list from the latest targetsInRange call.
    /// </summary>
    public List<GameObject> enemyList;
}
