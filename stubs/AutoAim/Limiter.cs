// Stand-in for AutoAim's Limiter (plain: the turret mount's range and turn speed).
using UnityEngine;

public class Limiter : MonoBehaviour {

	public float m_maximumRange = 100f;
	public float m_minimumRange;
	public float m_maxTurnSpeed = 90f;		// degrees per second; 0 or less turns at once
	public bool m_limitRange = true;

	/// <summary>
	/// A disabled Limiter (the ship turned its turrets off) allows nothing.
	/// </summary>
	public bool ViableTarget(Vector3 point) {
		return enabled && InRange(point);
	}

	internal bool InRange(Vector3 point) {
		if (!m_limitRange) {
			return true;
		}
		float distance = Vector3.Distance(transform.position, point);
		return distance >= m_minimumRange && distance <= m_maximumRange;
	}
}
