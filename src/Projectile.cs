using UnityEngine;
using PathologicalGames;

/// <summary>
/// A shot of the fixed forward weapons. Once decide() has run it flies straight on at velocity,
/// looks a short way ahead for a ship on hitLayer (the target's layer), and on a hit deals its
/// shield and hull damage to that ship and goes back to the "Projectiles" pool. FixedWeapons
/// returns it to the pool after its lifetime if it hits nothing.
/// </summary>
public class Projectile : MonoBehaviour {

	public float sdamage;
	public float hdamage;
	public float velocity;
	public int hitLayer;
	public Transform ttransform;

	private bool flying;
	private Transform ctransform;
	// The ray reaches twice this frame's step, so a fast shot does not pass through a thin hull
	// between frames.
	private float RaycastAdvance = 2.0f;

	/// <summary>
	/// Called once the damage, speed and target are set: the shot starts flying.
	/// </summary>
	public void decide() {
		ctransform = transform;
		flying = true;
	}

	void Update() {
		if (!flying) {
			return;
		}

		Vector3 step = ctransform.forward * velocity * Time.deltaTime;
		RaycastHit hit;
		if (step.magnitude > 0f && Physics.Raycast(ctransform.position, ctransform.forward, out hit, step.magnitude * RaycastAdvance, hitLayer)) {
			GameObject ship = hit.transform.root.gameObject;
			if (Core.instance.things.ContainsKey(ship)) {
				Core.instance.things[ship].mechanics.takeDamage(sdamage, hdamage, hit.point);
			}
			flying = false;
			PoolManager.Pools["Projectiles"].Despawn(ctransform);
			return;
		}
		ctransform.position += step;
	}

	void OnDespawned() {
		flying = false;
	}
}
