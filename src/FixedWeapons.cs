/*
 * Fires a ship's fixed, forward-facing barrels in bursts. Each frame every barrel fires while the
 * owning Thing's movement is in AttackRun and that barrel points at the current target. Fire
 * checks the line of fire, drains energy, spreads the shot within a cone and spawns a pooled
 * projectile, which setupProjectile then configures. After allowedBursts bursts, or after losing
 * aim mid-run, burstComplete returns the ship to Attacking and clears readyToFire, a flag shared
 * by all barrels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class FixedWeapons : MonoBehaviour {
	
	private Thing thing;
	private Core core;
	
	
	public enum FixedWeaponsType
	{
		FixedGatling,
		FixedPlasma,
		FixedPulseLasers
	}
	
	[System.Serializable]
	public class Barrel {

		public GameObject barrelGO;
		public GameObject muzzleFlash;
		
		public float s_damage = 10.0f;
		public float h_damage = 10.0f;
		
		public float m_firingCone = 0.1f;
		public Transform projPrefab;
		public FixedWeaponsType type;
		
		public float velocity = 140;
		
		public int MP;
		
		public float energyDrain;
		
		public float m_bulletLifetime = 1.5f;
		
		public float chance = 70.0f;
		public int burst = 4;
		public float burstPause = 0.2f;
		
		public bool isPrecise = true;
		
		public float maxDistance = 80.0f;
		public float minDistance = 20.0f;
		
		public float lastFlash;
		
		public int allowedBursts = 2;
		public float readyRecoverTime = 2.0f;
		
		public float m_lastShot;
		
		public int burstCounter;
		public int totalBursts;
		
	}
	
	public List<Barrel> barrels;
	
	public float firingPause = 0.5f;
	
	
	public bool readyToFire = true;
	
	public float maxDistance = 80.0f;
	public float minDistance = 20.0f;
	
	/// <summary>
	/// Overwrites the inspector values with the core.io.weapons entry keyed by the barrel's type
	/// name, so FixedPlasma reads the "FixedPlasma" entry.
	/// </summary>
	void setAttributes(Barrel b)
	{
		b.s_damage = core.io.weapons[b.type.ToString()].sdamage;
		b.h_damage = core.io.weapons[b.type.ToString()].hdamage;
		b.m_firingCone = core.io.weapons[b.type.ToString()].firingCone;
		b.velocity = core.io.weapons[b.type.ToString()].bulletSpeed;
		b.m_bulletLifetime = core.io.weapons[b.type.ToString()].bulletLifetime;
		b.chance = core.io.weapons[b.type.ToString()].chanceToHit;
		b.burst = core.io.weapons[b.type.ToString()].burst;
		b.burstPause = core.io.weapons[b.type.ToString()].burstPause;
		b.isPrecise = core.io.weapons[b.type.ToString()].isPrecise;
		b.maxDistance = core.io.weapons[b.type.ToString()].maxRange;
		b.minDistance = core.io.weapons[b.type.ToString()].minRange;
		b.energyDrain = core.io.weapons[b.type.ToString()].energyDrain;
		b.MP = core.io.weapons[b.type.ToString()].mp;
	}
	
	// Use this for initialization
	void Start ()
	{	
		thing = transform.root.GetComponent<Thing>();
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		
		foreach(Barrel barrel in barrels)
			{
				// Flashes start hidden; each shot shows the flash and FireBarrel hides it again.
				barrel.muzzleFlash.SetActive(false);
				setAttributes(barrel);
			}
	}
	
	// Update is called once per frame
	void Update ()
	{
		foreach(Barrel barrel in barrels)
		{					
			FireBarrel(barrel);
		}
	}
	
	
	/// <summary>
	/// True when the muzzle's forward axis is within about 5.7 degrees of the target direction,
	/// since the cosine of that angle is 0.995.
	/// </summary>
	bool hasAimed(Barrel barrel)
	{
		Vector3 directionToTarget = thing.movement.currentTarget.transform.position - barrel.muzzleFlash.transform.position;
		directionToTarget.Normalize();
		
		float dot = Vector3.Dot(directionToTarget, barrel.muzzleFlash.transform.forward);
		if (dot > 0.995f)
		{
		return true;
		}
		
		return false;
	}



	
	void FireBarrel(Barrel barrel)
	{
		//Make sure we have movement
		if(thing.movement == null)
		{
			return;
		}
		
		//Disable muzzle flash after small delay
		if((Time.time - barrel.lastFlash > 0.1f) && barrel.muzzleFlash.active)
			{
				// Hides the flash once 0.1 s have passed since the last shot stamped lastFlash.
				barrel.muzzleFlash.SetActive(false);
			}

		
		//Actual Firing Mechanism for Fixed Weapons
		if (thing.movement.shipState == Move.ShipState.AttackRun && hasAimed(barrel)
			&& Time.time -barrel.m_lastShot > barrel.burstPause)
		{		
			//Fire
			if(barrel.burstCounter < barrel.burst)
			{					
				// Shots are spaced by burstPause, so burst 4 with burstPause 0.2 gives four shots
				// about 0.2 s apart. The time is stamped before Fire, so a shot that Fire drops
				// for a blocked line still counts toward the burst.
				barrel.m_lastShot = Time.time;
				Fire(barrel);
									
				barrel.burstCounter++;
			}
			
			//Burst done, remain at pause limit for a little bit, then reset
			if(barrel.burstCounter >= barrel.burst && Time.time - barrel.m_lastShot > firingPause)
			{
				// A burst counts only after all its shots and a further firingPause, so with
				// allowedBursts 2 the second count triggers burstComplete below.
				barrel.totalBursts++;
				barrel.burstCounter = 0;
			}
		}	
		
		//Check if we are done firing
		if(barrel.totalBursts == barrel.allowedBursts && readyToFire)
		{
			burstComplete(barrel);
		}
		
		//If we ever lose the ability to aim while in AttackRun, get back to Attacking
		//Should be kept as a safety - it's needed because of the logic above
		if(thing.movement.shipState == Move.ShipState.AttackRun && !core.things[thing.movement.currentTarget].mechanics.isDestroyed
			&& !hasAimed(barrel) && barrel.totalBursts > 0 && readyToFire)
		{
			// Ends the run early when the barrel has finished at least one burst but no longer
			// points at a target that is still alive.
			burstComplete(barrel);
		}
	}
	
	
	void burstComplete(Barrel barrel)
	{
		// Switching to Attacking stops AttackRun firing. readyToFire stays false until the timer
		// calls setReady, which blocks repeat calls, and the AI is then asked for new orders.
		thing.movement.shipState = Move.ShipState.Attacking;
		readyToFire = false;
		FF.Time.AddTimer(3.0f, 1,setReady);
		barrel.totalBursts = 0;
		core.ai.OrderChange(thing.ctransform.gameObject);
	}
	
	
	public void setReady()
	{
		readyToFire = true;
	}
		
		
	void Fire(Barrel barrel)
	{

		Transform muzzleFlashTrans = barrel.muzzleFlash.transform;

		GameObject target = thing.movement.currentTarget;
		
		float distance = (target.transform.position - muzzleFlashTrans.position).magnitude;
		
		// Probes along the muzzle's own axis at the target's distance, not straight at the target.
		Vector3 realtarget = muzzleFlashTrans.forward * distance + muzzleFlashTrans.position;
		
		RaycastHit hit;
		
		// A blocker that is not the target or one of its children drops the shot before any energy
		// is drained.
		if (Physics.Linecast(muzzleFlashTrans.position, realtarget, out hit) &&
			!hit.collider.transform.IsChildOf(target.transform))
		{
			return;
		}	
		


			if(thing.drainEnergy(barrel.energyDrain) == true)
			{
			//Rotate the shot coming out of the muzzle, as per the firing cone
				Quaternion muzzleFlashRotation = muzzleFlashTrans.rotation;
				
				if (barrel.m_firingCone != 0.0f)
				{
					// The tilt is the cone angle in degrees times the square root of a uniform
					// draw, and the roll is uniform over 360. This spreads shots evenly over the
					// cone's area, so a cone of 0.1 and a draw of 0.25 tilt the shot by 0.05
					// degrees.
					float xCone = barrel.m_firingCone * Mathf.Sqrt(Random.Range(0f,1f));
					Quaternion rotX = Quaternion.Euler(xCone, 0, 0);

     				float zCone = Random.Range(0f, 360f);
     				Quaternion rotZ = Quaternion.Euler(0, 0, zCone);
 
					muzzleFlashRotation *= rotZ*rotX;
				}

				//Display the muzzle flash and setup our bullet
				if(thing.mechanics.isVisible && !barrel.muzzleFlash.active)
				{
				barrel.muzzleFlash.SetActive(true);
				}
				barrel.lastFlash = Time.time;
				
				F3DAudioController.instance.VulcanShot(barrel.muzzleFlash.transform.position);				
				
				
				Transform projectile = PoolManager.Pools["Projectiles"].Spawn(
				barrel.projPrefab,
				barrel.muzzleFlash.transform.position,
				muzzleFlashRotation);
				
				StartCoroutine(this.setupProjectile(projectile.gameObject, barrel));
				
				// Schedules the pooled projectile's return after m_bulletLifetime seconds.
				PoolManager.Pools["Projectiles"].Despawn(projectile ,barrel.m_bulletLifetime);
			}	
	}
	
	IEnumerator setupProjectile(GameObject bullet, Barrel barrel)
	{
		Projectile proj = bullet.GetComponent<Projectile>();
		proj.sdamage = barrel.s_damage;
		proj.hdamage = barrel.h_damage;
		proj.velocity = barrel.velocity;
		// Builds a mask with only the target's layer bit set, so layer 9 gives 512.
		proj.hitLayer = (1 << thing.movement.currentTarget.layer);
		proj.ttransform = thing.movement.currentTarget.transform;
		
		proj.decide();
	
		// All the setup above runs at once inside StartCoroutine, and the yield only ends the
		// coroutine a frame later.
		yield return null;
	}
}
