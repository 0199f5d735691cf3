// Stand-in for AutoAim's PrefabShooter with the game's additions (plain: the turret's shots, each hitting by chance; no bullets drawn).
using UnityEngine;

public class PrefabShooter : MonoBehaviour {

	public float m_firingPause = 0.5f;		// between bursts
	public float m_bulletLifetime = 2.5f;
	public bool m_autoFire;
	public float energyDrain;				// per shot; no energy, no shot
	public float m_sdamage;
	public float m_hdamage;
	public int burst = 1;					// shots per burst
	public float burstPause = 0.1f;			// between the shots of a burst
	public float m_chanceToHit = 100f;		// percent
	public string m_firingMessage = string.Empty;	// sent to this object at each shot

	float nextShot;
	int burstCounter;

	/// <summary>
	/// Aimer and Limiter sit on the mount (this turret's parent), the ship at the root.
	/// </summary>
	void Update() {
		if (!m_autoFire || !transform.parent || Time.time < nextShot) {
			return;
		}
		Aimer aimer = transform.parent.GetComponent<Aimer>();
		Limiter limiter = transform.parent.GetComponent<Limiter>();
		Targeter targeter = transform.parent.GetComponent<Targeter>();
		Thing thing = transform.root.GetComponent<Thing>();
		if (!aimer || !aimer.m_targetObject || !aimer.m_hasAimed || !thing || !thing.movement || !thing.movement.isAvailable()) {
			return;
		}
		if (targeter && !targeter.isAble) {
			return;
		}
		if (limiter && !limiter.ViableTarget(aimer.m_targetClosestPoint())) {
			return;
		}
		if (!thing.drainEnergy(energyDrain)) {
			return;
		}
		Fire(aimer, thing);

		burstCounter++;
		if (burstCounter >= Mathf.Max(burst, 1)) {
			burstCounter = 0;
			nextShot = Time.time + m_firingPause;
		} else {
			nextShot = Time.time + burstPause;
		}
	}

	void Fire(Aimer aimer, Thing thing) {
		Vector3 muzzle = aimer.m_gunObject ? aimer.m_gunObject.transform.position : transform.position;
		if (F3DAudioController.instance) {
			F3DAudioController.instance.VulcanShot(muzzle);
		}
		if (m_firingMessage != string.Empty) {
			SendMessage(m_firingMessage, SendMessageOptions.DontRequireReceiver);
		}
		if (Random.Range(0, 100) >= m_chanceToHit) {
			return;
		}

		// What the shot meets on the target's layer, else the target itself.
		GameObject target = aimer.m_targetObject;
		Vector3 point = aimer.m_targetClosestPoint();
		Collider struck = null;
		RaycastHit hit;
		if (Physics.Linecast(muzzle, target.transform.position, out hit, 1 << target.layer) && hit.collider.transform.root == target.transform.root) {
			struck = hit.collider;
			point = hit.point;
		}

		Thing t;
		if (Core.instance != null && Core.instance.things.TryGetValue(target.transform.root.gameObject, out t)) {
			if (t.getHull() <= 0f) {
				return;
			}
			TurretThing turret = null;
			if (struck && struck.CompareTag("SubSystem") && struck.transform.parent) {
				t.turretThings.TryGetValue(struck.transform.parent.gameObject, out turret);
			}
			if (turret) {
				turret.takeDamage(m_sdamage, m_hdamage, point);
			} else {
				t.mechanics.takeDamage(m_sdamage, m_hdamage, point);
			}
			return;
		}
		Asteroid asteroid = target.GetComponent<Asteroid>();
		if (asteroid) {
			asteroid.OnHit(point);
			// The game's addition: the ore the shot breaks off goes into the shooter's cargo.
			if (thing.abilities) thing.abilities.mineOre(asteroid.asteroidStats.extractOre(m_hdamage));
		}
	}
}
