using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Fires timed salvos of guided missiles at the nearest valid enemy in range, drawing from
/// loadedMissile's ammo and cooling down after each launch.
/// </summary>
public class MissileLauncher : MonoBehaviour {
	
	public List<GameObject> launchPoints;  // These are where the missile launcher appear to shoot from
	public List<GameObject> clearPoints;  // Where we point the launcher to so it fires parallel without clipping

	public List<MissileAmmo> storedMissiles = new List<MissileAmmo>();

	public Transform smoke;
	public GameObject target;

	private Transform ctransform;

	public int salvoCount = 3;

	[Serializable]
	public class MissileAmmo {
		public Core.MissileType missileType;
		public int ammo;

		public MissileAmmo(Core.MissileType mt, int a) {
			missileType = mt;
			ammo = a;
		}
	}

	/// <summary>
	/// Points at an entry of storedMissiles, so spending ammo here also lowers the stored count.
	/// </summary>
	public MissileAmmo loadedMissile; //should store amount of ammo and type

	private Core core;
	private Thing thing;

	void Start () {

		core = GameObject.Find ("_CoreScripts").GetComponent<Core> ();
		thing = transform.root.GetComponent<Thing>();
		ctransform = transform;

		setupLoadout();

	}

	private int CDTimer = -1;
	public bool readyToFire = true; //should probably integrate into weapon system along with timer
	
	public void startCoolDown() {
		readyToFire = false;
		// A fresh 15 second cooldown timer is added on every launch; readyToFire only gates fire,
		// so a salvo already queued keeps launching.
		CDTimer = FF.Time.AddTimer (15f, 1, cooledDown);
	}

	public void cooledDown() {
		readyToFire = true;
	}

	/// <summary>
	/// Only Large (30 missiles) and Small (8 missiles) hulls get a loadout; any other hull leaves
	/// loadedMissile unset.
	/// </summary>
	public void setupLoadout() {
		switch(thing.hullType) {
			case Thing.HullTypes.Large:
				storedMissiles.Add (new MissileAmmo(core.missileTypes[0], 30));
				loadedMissile = storedMissiles[0];
			break;
			case Thing.HullTypes.Small:
				storedMissiles.Add (new MissileAmmo(core.missileTypes[0], 8));
				loadedMissile = storedMissiles[0];
			break;
		}

		// Every non-player ship fires on its own every 3 seconds.
		if(thing.faction != Mechanics.Factions.Player) {
			autoFire = true;
		}
	}

	/// <summary>
	/// Reads as true while the repeating fire timer exists; MLTimer of -1 means no timer.
	/// </summary>
	public bool autoFire {
		get {
			return (MLTimer != -1);
		}
		set {
			if(value) {
				// Guard keeps a second repeating timer from stacking when set true twice.
				if(MLTimer == -1) {
					MLTimer = FF.Time.AddTimer(3f, fire);
				}
			}
			else {
				if(MLTimer != -1) {
					FF.Time.RemoveTimer(MLTimer);
					MLTimer = -1;
				}
				
			}
		}
	}

	private int MLTimer = -1;
	public void OnDespawned() {
		autoFire = false;
	}

	public void fire() {
		if(!readyToFire) {
			return;
		}

		// Queues salvoCount launches 0.25 seconds apart, so a salvo of 3 spans 0.75 seconds.
		FF.Time.AddTimer (0.25f, salvoCount, launchMissile);
	}

	public void increaseSalvo() {
		// Salvo size stays within 0 to 8; at 0 a fire call launches nothing.
		if(salvoCount < 8) {
			salvoCount ++;
		}
	}

	public void decreaseSalvo() {
		if(salvoCount > 0) {
			salvoCount --;
		}
	}

	private int lpCounter;
	
	public void launchMissile() {
		// A destroyed ship's launchers fire no more, though its timers run until it is despawned.
		if(thing.mechanics.isDestroyed) {
			return;
		}
		target = getTarget ();

		if(!target) {
			return;
		}

		// Cooldown starts once a target exists, even if ammo is empty below.
		startCoolDown();

		// An AI ship that gets targeted turns to engage this launcher's ship.
		if(core.things[target].faction != Mechanics.Factions.Player) {
			core.things[target].mechanics.engageTarget(transform.root.gameObject);
		}

		if(loadedMissile.ammo == 0) {
			return;
		}

		loadedMissile.ammo -= 1;
		F3DAudioController.instance.LaunchMissile(transform.position);

		if(core.orders.isSelectedShip(thing.ctransform.gameObject) == true) {
			core.orders.getMissileStats();
		}
		// launchPoints and clearPoints are paired by index, so clearPoints needs at least as many
		// entries as launchPoints.
		lpCounter = UnityEngine.Random.Range(0, launchPoints.Count);
		GameObject clearPoint = clearPoints[lpCounter];

		// Aiming from the launch point toward its clear point makes the missile leave parallel
		// without clipping the hull.
		Vector3 dest = clearPoint.transform.position - launchPoints[lpCounter].transform.position;
		//SORT OF A HACK
		Quaternion rot = Quaternion.LookRotation (dest);
		Transform newProjectile = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(
			loadedMissile.missileType.prefab, 
			launchPoints[lpCounter].transform.position, 
			rot
			);

		core.addMissile (target, newProjectile.gameObject);

		MissleFire mf = newProjectile.GetComponent<MissleFire>();
		mf._target = target.transform;
		mf._hdamage = loadedMissile.missileType.hDamage;
		mf._sdamage = loadedMissile.missileType.sDamage;
		mf._maxRange = loadedMissile.missileType.maxRange;
		mf._velocity = loadedMissile.missileType.velocity;
		mf._torque = loadedMissile.missileType.torque;
        mf.launcher_script = this;
        mf.missile_type = loadedMissile.missileType;
		mf.tthing = core.things[target];
		mf.setTimer(loadedMissile.missileType.lifeTime);
	}

	/// <summary>
	/// Valid means not docked, not destroyed, and no nearer than minRange nor farther than maxRange
	/// from this launcher.
	/// </summary>
	private bool IsValidTargetShip(GameObject target) {
		if (target == null) {
			return false;
		}

		if (core.things[target].movement.shipState == Move.ShipState.Docked) {
			return false;
		}

		if (core.things[target].mechanics.isDestroyed == true) {
			return false;
		}

		//distance check for minimum and maximum range
		float distance = Vector3.Distance (core.things [target].ctransform.position, ctransform.position);
		if (distance < loadedMissile.missileType.minRange) {
			return false;
		}

		if (distance > loadedMissile.missileType.maxRange) {
			return false;
		}

		return true;
	}

	private void RemoveFromTargetList() {
		GameObject me = transform.root.gameObject;

		foreach (Core.FactionList fl in core.factionLists) {
			fl.listReturn.Remove(me);
		}
	}

	private void AddToTargetLists(GameObject target) {
		GameObject me = transform.root.gameObject;

		foreach (Core.FactionList fl in core.factionLists) {
			if(fl.faction == core.things[target].faction
			   && fl.listReturn.Contains(me) == false) {
				fl.listReturn.Add(me);
			}
		}
	}

	public GameObject getTarget() {
		return getTarget(loadedMissile.missileType);
	}

	private GameObject newTarget;

	//get all enemies in range (minimum to maximum range)
	//search for an enemy ship within that range
	//get one that is the closest
	public GameObject getTarget(Core.MissileType mt) {
		// Allows targeting before Start has run by initialising on demand.
		if(!thing) {
			Start ();
		}


		//get list of enemy ships
		List <GameObject> availableList = thing.mechanics.getEnemyShipList();

		//if no available targets, return zip
		if(availableList.Count == 0) {
			return null;
		}

		//if only one valid target, just return that
		if(availableList.Count == 1 && mt.TargetHullType.Contains(core.things[availableList[0]].hullType) && IsValidTargetShip(availableList[0])) {
			return availableList[0];
		}

		float closestDistance = float.PositiveInfinity;
		newTarget = null;
		// Iterates a copy so the enemy list can change while it is walked.
		foreach(GameObject availableTarget in availableList.ToArray()) {
			Thing availableThing = core.things[availableTarget];

			//this target is for a different hull type
			if(mt.TargetHullType.Contains(availableThing.hullType) == false) {
				continue;
			}

			//target is invalid scrub
			if(IsValidTargetShip(availableTarget) == false) {
				continue;
			}

			//check distance
			//return the correct available target
			float distance = Vector3.Distance(availableTarget.transform.position, transform.position);	
			if(distance < closestDistance) {
				closestDistance = distance;
				newTarget = availableTarget;
			}

		}

		//return target found
		if(IsValidTargetShip(newTarget) == true) {
			AddToTargetLists(newTarget);
			return newTarget;
		}

		return null;
	}
}
