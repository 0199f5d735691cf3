// Stand-in for RVO2-3D's Agent (small working replacement): one agent of RVOSimulator, with ORCA avoidance in 3D.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each step the agent finds its nearest neighbours, builds one ORCA half-space of permitted velocities per
/// neighbour (each agent takes half of the avoidance), and picks the permitted velocity closest to its
/// preferred one within maxSpeed. When no velocity is permitted, it picks the one that breaks the
/// half-spaces least.
/// </summary>
public class Agent
{
	public struct Neighbor
	{
		public float distSq;
		public Agent agent;
	}

	const float EPSILON = 0.00001f;

	readonly RVOSimulator sim;

	public int id;
	public int maxNeighbors;
	public Vector3 position;
	public Vector3 velocity;
	public Vector3 prefVelocity;
	public float maxSpeed;
	public float neighborDist;
	public float radius;
	public float timeHorizon;
	public List<Neighbor> agentNeighbors = new List<Neighbor>();
	public List<RVOSimulator.Plane> orcaPlanes = new List<RVOSimulator.Plane>();
	public Vector3 newVelocity;

	public Agent(RVOSimulator sim)
	{
		this.sim = sim;
	}

	public void ComputeNeighbors()
	{
		agentNeighbors.Clear();
		if (maxNeighbors > 0) {
			float rangeSq = neighborDist * neighborDist;
			sim.kdTree.ComputeAgentNeighbors(this, ref rangeSq);
		}
	}

	/// <summary>
	/// Keeps other in the sorted list of the maxNeighbors nearest within rangeSq; once the list is full,
	/// rangeSq shrinks to the farthest kept.
	/// </summary>
	public void insertAgentNeighbor(Agent other, ref float rangeSq)
	{
		if (other == this) return;
		float distSq = (position - other.position).sqrMagnitude;
		if (distSq >= rangeSq) return;
		Neighbor n = new Neighbor { distSq = distSq, agent = other };
		if (agentNeighbors.Count < maxNeighbors) agentNeighbors.Add(n);
		int i = agentNeighbors.Count - 1;
		while (i > 0 && agentNeighbors[i - 1].distSq > distSq) {
			agentNeighbors[i] = agentNeighbors[i - 1];
			i--;
		}
		agentNeighbors[i] = n;
		if (agentNeighbors.Count == maxNeighbors) rangeSq = agentNeighbors[agentNeighbors.Count - 1].distSq;
	}

	public void ComputeNewVelocity()
	{
		orcaPlanes.Clear();
		float invTimeHorizon = timeHorizon > 0f ? 1f / timeHorizon : 0f;

		foreach (Neighbor n in agentNeighbors) {
			Agent other = n.agent;
			Vector3 relPos = other.position - position;
			Vector3 relVel = velocity - other.velocity;
			float distSq = relPos.sqrMagnitude;
			float r = radius + other.radius;
			float rSq = r * r;
			Vector3 normal;
			Vector3 u;

			if (distSq > rSq) {
				if (invTimeHorizon <= 0f) continue;
				// Apart: the velocity obstacle is the cone from the origin around relPos, cut off by the
				// sphere of radius r / timeHorizon around relPos / timeHorizon.
				Vector3 w = relVel - invTimeHorizon * relPos;
				float wLengthSq = w.sqrMagnitude;
				float dot = Vector3.Dot(w, relPos);
				if (dot < 0f && dot * dot > rSq * wLengthSq) {
					// Closest boundary point is on the cut-off sphere.
					float wLength = Mathf.Sqrt(wLengthSq);
					normal = w / wLength;
					u = (r * invTimeHorizon - wLength) * normal;
				} else {
					// Closest boundary point is on the side of the cone: the sphere of the cone's family
					// (centre t * relPos, radius t * r) whose outward direction towards relVel is
					// perpendicular to the cone's side.
					float a = distSq;
					float b = Vector3.Dot(relPos, relVel);
					float c = relVel.sqrMagnitude - Vector3.Cross(relPos, relVel).sqrMagnitude / (distSq - rSq);
					float t = (b + Mathf.Sqrt(Mathf.Max(0f, b * b - a * c))) / a;
					Vector3 ww = relVel - t * relPos;
					float wwLength = ww.magnitude;
					if (wwLength < EPSILON) continue;
					normal = ww / wwLength;
					u = (r * t - wwLength) * normal;
				}
			} else {
				// Already overlapping: leave the overlap within one time step.
				if (sim.timeStep <= 0f) continue;
				float invTimeStep = 1f / sim.timeStep;
				Vector3 w = relVel - invTimeStep * relPos;
				float wLength = w.magnitude;
				if (wLength < EPSILON) continue;
				normal = w / wLength;
				u = (r * invTimeStep - wLength) * normal;
			}

			RVOSimulator.Plane plane;
			plane.point = velocity + 0.5f * u;
			plane.normal = normal;
			orcaPlanes.Add(plane);
		}

		int fail = LinearProgram3(orcaPlanes, maxSpeed, prefVelocity, false, ref newVelocity);
		if (fail < orcaPlanes.Count) LinearProgram4(orcaPlanes, fail, maxSpeed, ref newVelocity);
	}

	/// <summary>
	/// Moves the agent by its new velocity over one time step of the simulator.
	/// </summary>
	public void Tick()
	{
		velocity = newVelocity;
		position += velocity * sim.timeStep;
	}

	// The best point on the line through linePoint along lineDir (unit) within the sphere of radius and
	// the half-spaces of planes[0..planeNo-1]: closest to opt, or farthest along opt when directionOpt.
	static bool LinearProgram1(List<RVOSimulator.Plane> planes, int planeNo, Vector3 linePoint, Vector3 lineDir,
		float radius, Vector3 opt, bool directionOpt, ref Vector3 result)
	{
		float dot = Vector3.Dot(linePoint, lineDir);
		float disc = dot * dot + radius * radius - linePoint.sqrMagnitude;
		if (disc < 0f) return false;
		float sqrtDisc = Mathf.Sqrt(disc);
		float tLeft = -dot - sqrtDisc;
		float tRight = -dot + sqrtDisc;

		for (int i = 0; i < planeNo; i++) {
			// (linePoint + t * lineDir - point) . normal >= 0  <=>  t * denominator >= numerator
			float numerator = Vector3.Dot(planes[i].point - linePoint, planes[i].normal);
			float denominator = Vector3.Dot(lineDir, planes[i].normal);
			if (denominator * denominator <= EPSILON) {
				if (numerator > 0f) return false;
				continue;
			}
			float t = numerator / denominator;
			if (denominator > 0f) tLeft = Mathf.Max(tLeft, t);
			else tRight = Mathf.Min(tRight, t);
			if (tLeft > tRight) return false;
		}

		if (directionOpt) {
			result = linePoint + (Vector3.Dot(opt, lineDir) > 0f ? tRight : tLeft) * lineDir;
		} else {
			float t = Mathf.Clamp(Vector3.Dot(lineDir, opt - linePoint), tLeft, tRight);
			result = linePoint + t * lineDir;
		}
		return true;
	}

	// The best point on plane planes[planeNo] within the sphere and the half-spaces of the planes before it.
	static bool LinearProgram2(List<RVOSimulator.Plane> planes, int planeNo, float radius, Vector3 opt,
		bool directionOpt, ref Vector3 result)
	{
		RVOSimulator.Plane plane = planes[planeNo];
		float planeDist = Vector3.Dot(plane.point, plane.normal);
		float planeDistSq = planeDist * planeDist;
		float radiusSq = radius * radius;
		if (planeDistSq > radiusSq) return false;
		float planeRadiusSq = radiusSq - planeDistSq;
		Vector3 planeCenter = planeDist * plane.normal;

		if (directionOpt) {
			Vector3 dir = opt - Vector3.Dot(opt, plane.normal) * plane.normal;
			float dirSq = dir.sqrMagnitude;
			result = dirSq <= EPSILON ? planeCenter : planeCenter + Mathf.Sqrt(planeRadiusSq / dirSq) * dir;
		} else {
			Vector3 onPlane = opt + Vector3.Dot(plane.point - opt, plane.normal) * plane.normal;
			if (onPlane.sqrMagnitude > radiusSq) {
				Vector3 fromCenter = onPlane - planeCenter;
				result = planeCenter + Mathf.Sqrt(planeRadiusSq / fromCenter.sqrMagnitude) * fromCenter;
			} else {
				result = onPlane;
			}
		}

		for (int i = 0; i < planeNo; i++) {
			if (Vector3.Dot(planes[i].point - result, planes[i].normal) <= 0f) continue;
			// The result leaves half-space i: the best point is on the line where the two planes meet.
			Vector3 cross = Vector3.Cross(planes[i].normal, plane.normal);
			if (cross.sqrMagnitude <= EPSILON) return false;
			Vector3 lineNormal = Vector3.Cross(cross, plane.normal);
			Vector3 linePoint = plane.point
				+ (Vector3.Dot(planes[i].point - plane.point, planes[i].normal) / Vector3.Dot(lineNormal, planes[i].normal)) * lineNormal;
			if (!LinearProgram1(planes, i, linePoint, cross.normalized, radius, opt, directionOpt, ref result)) return false;
		}
		return true;
	}

	// Adds the half-spaces one by one, moving the result onto each plane it leaves. Returns planes.Count, or
	// the index of the first plane that cannot be met (result is then the best for the planes before it).
	static int LinearProgram3(List<RVOSimulator.Plane> planes, float radius, Vector3 opt, bool directionOpt, ref Vector3 result)
	{
		if (directionOpt) result = opt * radius;
		else if (opt.sqrMagnitude > radius * radius) result = opt.normalized * radius;
		else result = opt;

		for (int i = 0; i < planes.Count; i++) {
			if (Vector3.Dot(planes[i].point - result, planes[i].normal) <= 0f) continue;
			Vector3 before = result;
			if (!LinearProgram2(planes, i, radius, opt, directionOpt, ref result)) {
				result = before;
				return i;
			}
		}
		return planes.Count;
	}

	// No velocity meets every half-space: from plane beginPlane on, minimise the largest distance by which a
	// half-space is broken. For each plane broken by more than the current worst, the earlier planes become
	// the planes of equal breach with it, and the result moves as far into it as those allow.
	static void LinearProgram4(List<RVOSimulator.Plane> planes, int beginPlane, float radius, ref Vector3 result)
	{
		float distance = 0f;
		List<RVOSimulator.Plane> projPlanes = new List<RVOSimulator.Plane>();

		for (int i = beginPlane; i < planes.Count; i++) {
			RVOSimulator.Plane pi = planes[i];
			if (Vector3.Dot(pi.point - result, pi.normal) <= distance) continue;
			projPlanes.Clear();
			for (int j = 0; j < i; j++) {
				RVOSimulator.Plane pj = planes[j];
				RVOSimulator.Plane plane;
				Vector3 cross = Vector3.Cross(pj.normal, pi.normal);
				if (cross.sqrMagnitude <= EPSILON) {
					// Parallel: same side means plane i already bounds j's breach; opposite sides meet halfway.
					if (Vector3.Dot(pi.normal, pj.normal) > 0f) continue;
					plane.point = 0.5f * (pi.point + pj.point);
				} else {
					Vector3 lineNormal = Vector3.Cross(cross, pi.normal);
					plane.point = pi.point
						+ (Vector3.Dot(pj.point - pi.point, pj.normal) / Vector3.Dot(lineNormal, pj.normal)) * lineNormal;
				}
				plane.normal = (pj.normal - pi.normal).normalized;
				projPlanes.Add(plane);
			}
			Vector3 before = result;
			if (LinearProgram3(projPlanes, radius, pi.normal, true, ref result) < projPlanes.Count) {
				// Only rounding can fail here; the result stays as it was.
				result = before;
			}
			distance = Vector3.Dot(pi.point - result, pi.normal);
		}
	}
}
