// Stand-in for AutoAim's Targeter with the game's additions (plain: picks the turret mount's target from its ship's enemy list).
using System.Collections.Generic;
using UnityEngine;

public class Targeter : MonoBehaviour {

	/// <summary>
	/// Part of a turret prefab name: any prefab whose name contains it may be picked. None (0) means
	/// m_Weapon is used instead.
	/// </summary>
	public enum RandomWeapon { None, Laser, Cannon, Flak }

	/// <summary>
	/// Turret prefab names (and weapons.csv names).
	/// </summary>
	public enum Weapon { None, LaserSmall, LaserMedium, LaserHeavy, CannonSmall, CannonMedium, CannonHeavy, Flak }

	public bool m_switchToClosest;		// also leave a good target for a better one
	public bool m_switchOnInvalid;		// leave a target out of range for one in range
	public RandomWeapon randomWeapon;
	public Weapon m_Weapon;
	public Thing.HullTypes m_hullType;	// the hull type this weapon prefers
	public bool isPrecise;				// only precise weapons (or those made for Tiny) engage Tiny hulls
	public TurretThing turretThing;
	public bool isAble = true;			// false once the turret is destroyed
	public float m_assessPause = 0.5f;

	float nextAssess;

	void Update() {
		if (Time.time >= nextAssess) {
			nextAssess = Time.time + m_assessPause;
			assessTarget();
		}
	}

	void OnSpawned() {
		isAble = true;
		nullTarget();
	}

	public void nullTarget() {
		Aimer aimer = GetComponent<Aimer>();
		if (aimer) {
			aimer.m_targetObject = null;
			aimer.m_hasAimed = false;
		}
	}

	/// <summary>
	/// Keeps the current target while it lives and is still listed (with the switches off, whether
	/// or not it is in range); otherwise takes the closest target in range from the ship's enemy list, those of the
	/// preferred hull type first.
	/// </summary>
	public void assessTarget() {
		Aimer aimer = GetComponent<Aimer>();
		if (!aimer) {
			return;
		}
		if (!isAble) {
			nullTarget();
			return;
		}
		Thing ship = transform.root.GetComponent<Thing>();
		if (!ship || !ship.mechanics || !ship.movement || ship.mechanics.isDestroyed || Core.instance == null) {
			return;
		}

		List<GameObject> list = ship.mechanics.getEnemyShipList();
		GameObject current = aimer.m_targetObject;
		bool alive = isAlive(current) && list.Contains(current);
		if (alive && !m_switchToClosest && (!m_switchOnInvalid || isViable(current, aimer))) {
			return;
		}

		GameObject best = null;
		bool bestPreferred = false;
		float bestDistance = float.MaxValue;
		foreach (GameObject t in list) {
			if (!isAlive(t) || !isViable(t, aimer)) {
				continue;
			}
			Thing tt;
			bool preferred = Core.instance.things.TryGetValue(t, out tt) && tt.hullType == m_hullType;
			float distance = Vector3.Distance(transform.position, t.transform.position);
			if ((preferred && !bestPreferred) || (preferred == bestPreferred && distance < bestDistance)) {
				best = t;
				bestPreferred = preferred;
				bestDistance = distance;
			}
		}

		if (best) {
			aimer.m_targetObject = best;
		} else if (!alive) {
			nullTarget();
		}
	}

	bool isAlive(GameObject t) {
		if (!t || !t.activeInHierarchy) {
			return false;
		}
		Thing tt;
		// Docked ships and ships still warping in (Invisible) are out of the fight.
		if (Core.instance.things.TryGetValue(t, out tt)) {
			return !tt.mechanics.isDestroyed && tt.getHull() > 0f && tt.movement.shipState != Move.ShipState.Docked && tt.movement.shipState != Move.ShipState.Invisible;
		}
		return true;
	}

	bool isViable(GameObject t, Aimer aimer) {
		Thing tt;
		if (Core.instance.things.TryGetValue(t, out tt) && tt.hullType == Thing.HullTypes.Tiny && !isPrecise && m_hullType != Thing.HullTypes.Tiny) {
			return false;
		}
		Limiter limiter = GetComponent<Limiter>();
		if (!limiter) {
			return true;
		}
		return limiter.InRange(aimer.closestPointOf(t));
	}
}
