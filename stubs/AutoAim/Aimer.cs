// Stand-in for AutoAim's Aimer (plain: turns the turret mount's swivel and gun toward the target, with lead).
using UnityEngine;

public class Aimer : MonoBehaviour {

	public enum ProjectilePredictionType { Linear, Parabolic }

	public GameObject m_gunObject;			// pitches; the turret's "Body/Barrel"
	public GameObject m_optionalSwivel;		// yaws; the turret's "Body"
	public GameObject m_targetObject;
	public float m_projectileSpeed;			// 0 or less: no lead (beams)
	public ProjectilePredictionType m_projectileType;
	public bool m_hasAimed;
	public float m_aimTolerance = 1.5f;		// degrees between the gun and AimDirection

	public Vector3 AimDirection;

	GameObject lastTarget;
	Vector3 lastTargetPos;
	Vector3 targetVelocity;

	/// <summary>
	/// The point of the target's collider bounds nearest the gun (its position if it has none).
	/// </summary>
	public Vector3 m_targetClosestPoint() {
		return closestPointOf(m_targetObject);
	}

	internal Vector3 closestPointOf(GameObject target) {
		if (!target) {
			return transform.position;
		}
		Vector3 from = m_gunObject ? m_gunObject.transform.position : transform.position;
		Collider c = target.GetComponent<Collider>();
		if (!c) {
			return target.transform.position;
		}
		Bounds b = c.bounds;
		Vector3 min = b.center - b.extents;
		Vector3 max = b.center + b.extents;
		return new Vector3(Mathf.Clamp(from.x, min.x, max.x), Mathf.Clamp(from.y, min.y, max.y), Mathf.Clamp(from.z, min.z, max.z));
	}

	void Update() {
		m_hasAimed = false;
		if (!m_gunObject || !m_targetObject || !m_targetObject.activeInHierarchy) {
			lastTarget = null;
			return;
		}
		Transform gun = m_gunObject.transform;
		Vector3 targetPos = m_targetObject.transform.position;

		// The target's velocity, from its motion since the last frame.
		if (lastTarget != m_targetObject) {
			targetVelocity = Vector3.zero;
		} else if (Time.deltaTime > 0f) {
			targetVelocity = (targetPos - lastTargetPos) / Time.deltaTime;
		}
		lastTarget = m_targetObject;
		lastTargetPos = targetPos;

		Vector3 aimPoint = targetPos;
		if (m_projectileSpeed > 0f) {
			for (int i = 0; i < 3; i++) {
				float flight = Vector3.Distance(gun.position, aimPoint) / m_projectileSpeed;
				aimPoint = targetPos + targetVelocity * flight;
				if (m_projectileType == ProjectilePredictionType.Parabolic) {
					aimPoint.y += 0.5f * 9.81f * flight * flight;
				}
			}
		}
		Vector3 toAim = aimPoint - gun.position;
		if (toAim == Vector3.zero) {
			return;
		}
		AimDirection = toAim.normalized;

		Limiter limiter = GetComponent<Limiter>();
		float step = (limiter && limiter.m_maxTurnSpeed > 0f) ? limiter.m_maxTurnSpeed * Time.deltaTime : 360f;

		if (m_optionalSwivel && m_optionalSwivel.transform != gun) {
			// The swivel yaws about its parent's up; the gun pitches about the swivel's right.
			Transform swivel = m_optionalSwivel.transform;
			Vector3 d = swivel.parent ? swivel.parent.InverseTransformDirection(AimDirection) : AimDirection;
			Quaternion yaw = Quaternion.Euler(0f, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
			swivel.localRotation = Quaternion.RotateTowards(swivel.localRotation, yaw, step);

			Vector3 g = gun.parent ? gun.parent.InverseTransformDirection(AimDirection) : AimDirection;
			float pitch = -Mathf.Atan2(g.y, Mathf.Sqrt(g.x * g.x + g.z * g.z)) * Mathf.Rad2Deg;
			gun.localRotation = Quaternion.RotateTowards(gun.localRotation, Quaternion.Euler(pitch, 0f, 0f), step);
		} else {
			gun.rotation = Quaternion.RotateTowards(gun.rotation, Quaternion.LookRotation(AimDirection, transform.up), step);
		}

		m_hasAimed = Vector3.Angle(gun.forward, AimDirection) <= m_aimTolerance;
	}
}
