// Stand-in for RVO2-3D's KDTree (small working replacement): a k-d tree over the simulator's agents for neighbour queries.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rebuilt from the simulator's agent list each step. Each node holds a range of the agent array and the
/// box around those agents; a node with more than MaxLeafSize agents is split at the median of its widest axis.
/// </summary>
public class KDTree
{
	const int MaxLeafSize = 10;

	struct Node
	{
		public int begin;
		public int end;
		public int left;
		public int right;
		public Vector3 min;
		public Vector3 max;
	}

	readonly RVOSimulator sim;
	Agent[] agents = new Agent[0];
	Node[] nodes = new Node[0];

	public KDTree(RVOSimulator sim)
	{
		this.sim = sim;
	}

	public void BuildAgentTree()
	{
		agents = sim.agents.ToArray();
		if (agents.Length == 0) {
			nodes = new Node[0];
			return;
		}
		nodes = new Node[2 * agents.Length - 1];
		int count = 0;
		Build(0, agents.Length, ref count);
	}

	int Build(int begin, int end, ref int count)
	{
		int index = count++;
		Vector3 min = agents[begin].position;
		Vector3 max = min;
		for (int i = begin + 1; i < end; i++) {
			Vector3 p = agents[i].position;
			min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
			max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
		}
		Node node = new Node { begin = begin, end = end, left = -1, right = -1, min = min, max = max };
		if (end - begin > MaxLeafSize) {
			Vector3 size = max - min;
			int axis = size.x >= size.y && size.x >= size.z ? 0 : (size.y >= size.z ? 1 : 2);
			System.Array.Sort(agents, begin, end - begin, Comparer<Agent>.Create((a, b) => Coord(a.position, axis).CompareTo(Coord(b.position, axis))));
			int mid = (begin + end) / 2;
			node.left = Build(begin, mid, ref count);
			node.right = Build(mid, end, ref count);
		}
		nodes[index] = node;
		return index;
	}

	/// <summary>
	/// Offers agent every other agent within sqrt(rangeSq) of it (agent.insertAgentNeighbor may shrink rangeSq).
	/// </summary>
	public void ComputeAgentNeighbors(Agent agent, ref float rangeSq)
	{
		if (nodes.Length > 0) Query(agent, ref rangeSq, 0);
	}

	void Query(Agent agent, ref float rangeSq, int index)
	{
		Node node = nodes[index];
		if (node.left < 0) {
			for (int i = node.begin; i < node.end; i++) agent.insertAgentNeighbor(agents[i], ref rangeSq);
			return;
		}
		float distLeft = DistSqToBox(agent.position, nodes[node.left]);
		float distRight = DistSqToBox(agent.position, nodes[node.right]);
		int near = distLeft <= distRight ? node.left : node.right;
		int far = near == node.left ? node.right : node.left;
		if (Mathf.Min(distLeft, distRight) < rangeSq) {
			Query(agent, ref rangeSq, near);
			if (Mathf.Max(distLeft, distRight) < rangeSq) Query(agent, ref rangeSq, far);
		}
	}

	static float Coord(Vector3 v, int axis)
	{
		return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
	}

	static float DistSqToBox(Vector3 p, Node node)
	{
		float dx = Mathf.Max(0f, Mathf.Max(node.min.x - p.x, p.x - node.max.x));
		float dy = Mathf.Max(0f, Mathf.Max(node.min.y - p.y, p.y - node.max.y));
		float dz = Mathf.Max(0f, Mathf.Max(node.min.z - p.z, p.z - node.max.z));
		return dx * dx + dy * dy + dz * dz;
	}
}
