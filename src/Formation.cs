using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ship's place in its wing and flotilla. A wing leader lists its wingmates in wing (itself not
/// included); each wingmate points back through wingLeader. A flotilla leader lists the other wing
/// leaders in flotilla, and wingPositions holds the points of the flotilla's formation.
/// </summary>
public class Formation : MonoBehaviour {

	public enum Position { None, Wingleader, Wingman, Wing, Escort }

	public Position position;

	public List<GameObject> wing = new List<GameObject>();
	public GameObject wingLeader;
	public GameObject homeCarrier;

	public GameObject flotillaLeader;
	public List<GameObject> flotilla = new List<GameObject>();
	public List<GameObject> wingPositions = new List<GameObject>();

	//Ships guarding this one.
	public List<GameObject> escorts = new List<GameObject>();

	/// <summary>
	/// One world point per wingmate, in a V behind the leader: wingmate i flies i/2+1 spacings back
	/// and as far out, to the right for even i and to the left for odd i. A moving leader's points
	/// are laid out around the point it is heading for, facing the way it goes.
	/// </summary>
	public List<Vector3> createWingPositions() {
		Vector3 centre = transform.position;
		Quaternion heading = transform.rotation;

		Move move = GetComponent<Move>();
		if (move != null && move.shipState == Move.ShipState.Moving) {
			Vector3 direction = move.movePoint - centre;
			centre = move.movePoint;
			if (direction != Vector3.zero) {
				heading = Quaternion.LookRotation(direction);
			}
		}

		// Room for the largest ship of the wing, e.g. radius 5 gives 20 units between ranks.
		float radius = radiusOf(gameObject);
		foreach (GameObject ship in wing) {
			radius = Mathf.Max(radius, radiusOf(ship));
		}
		float spacing = 10f + 2f * radius;

		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < wing.Count; i++) {
			int rank = i / 2 + 1;
			float side = (i % 2 == 0) ? 1f : -1f;
			points.Add(centre + heading * new Vector3(side * spacing * rank, 0f, -spacing * rank));
		}
		return points;
	}

	float radiusOf(GameObject ship) {
		if (ship == null) {
			return 0f;
		}
		Thing thing = ship.GetComponent<Thing>();
		if (thing == null || thing.shipAttributes == null) {
			return 0f;
		}
		return thing.shipAttributes.agentRadius;
	}

	/// <summary>
	/// Sends each wingmate that follows this leader to its point of the wing's formation.
	/// </summary>
	public void configWingPoints() {
		List<Vector3> points = createWingPositions();
		for (int i = 0; i < wing.Count; i++) {
			if (wing[i] == null) {
				continue;
			}
			Move move = wing[i].GetComponent<Move>();
			if (move != null && move.isFollowingWL) {
				move.movePoint = points[i];
			}
		}
	}

	/// <summary>
	/// A wing leader keeps its following wingmates' points on it as it moves, so they hold formation.
	/// </summary>
	void Update() {
		if (position == Position.Wingleader && wing.Count > 0) {
			configWingPoints();
		}
	}

	/// <summary>
	/// A ship back from the pool starts outside any wing or flotilla.
	/// </summary>
	void OnSpawned() {
		position = Position.None;
		wing.Clear();
		wingLeader = null;
		homeCarrier = null;
		flotillaLeader = null;
		flotilla.Clear();
		wingPositions.Clear();
		escorts.Clear();
	}
}
