/*
 * Registers the planet in aacore.planets and creates its AAGrid sized by gravityWellSize. Half a
 * second later it builds a JumpLane to every other planet registered by then. Each frame it
 * rechecks which lanes are in range and, while the battle grid is shown, draws those lanes and
 * shows the grid. It also keeps flotillas grouped per faction for spawners such as AAJumpPoint and
 * AAPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AAPlanet : MonoBehaviour {
	public float maxCamDistance;
	public float minCamDistance;
	public OrbitalType orbitalType;
	public GravityWellSize gravityWellSize;
	private GameObject _planetGrid;
	public AAGrid aagrid;
	public AATargetBox aabox;
	public Transform ctransform;
	private AACore aacore;
	private Core bbcore;
	public List<AAFlotilla> orbitingFlotillas;
	[System.Serializable]
	public class FlotillaList {
		public Mechanics.Factions faction;
		public List<AAFlotilla> flotillas;
	}
	public List<FlotillaList> flotillaLists = new List<FlotillaList>();
	/// <summary>
	/// Find-or-create: the first flotilla of a faction makes its bucket and later ones append;
	/// removeFromFlotillaList leaves empty buckets in place.
	/// </summary>
	public void addToFlotillaList(AAFlotilla flot, Mechanics.Factions faction) {
		foreach (FlotillaList fl in flotillaLists) {
			if (fl.faction == faction) {
				fl.flotillas.Add(flot);
				return;
			}
		}
		FlotillaList newFL = new FlotillaList();
		newFL.flotillas = new List<AAFlotilla>();
		newFL.faction = faction;
		newFL.flotillas.Add(flot);
		flotillaLists.Add(newFL);
	}
	public void removeFromFlotillaList (AAFlotilla flot) {
		foreach (FlotillaList fl in flotillaLists) {
			// A flotilla is removed from every bucket that holds it, not just the first.
			if (fl.flotillas.Contains(flot)) {
				fl.flotillas.Remove(flot);
			}
		}
	}
	public List<AAFlotilla> getFlotillaList(Mechanics.Factions faction) {
		foreach (FlotillaList fl in flotillaLists) {
			if (fl.faction == faction) {
				return fl.flotillas;
			}
		}
		// Returns the stored list itself, not a copy; null when no bucket exists for the faction.
		return null;
	}
	[System.Serializable]
	public class JumpLane {
		public Vectrosity.VectorLine vectorLine;
		public AACore.LineType vectorLineType;
		public Transform toPlanet;
		public AAPlanet toAAPlanet;
		public bool canJump;
		/// <summary>
		/// Each lane owns a helper object whose transform is aimed at toPlanet to work out gateway
		/// points.
		/// </summary>
		private GameObject fromPoint = new GameObject();
		public Vector3 getEntrancePoint(Transform c, float g) {
			Transform t = fromPoint.transform;
			t.position = c.position;
			t.LookAt(toPlanet.position);
			// Entrance point: g units from c along the direction toward toPlanet.
			Vector3 gatewayCentre = t.position + (t.forward * g);
			return gatewayCentre;
		}
		public Vector3 getExitPoint(Transform c, float g) {
			Transform t = fromPoint.transform;
			t.position = c.position;
			t.LookAt(toPlanet.position);
			Vector3 gatewayCentre = t.position - (t.forward*g);
			return gatewayCentre;
		}
	}
	public List<JumpLane> jumpLanes = new List<JumpLane>();
	void Start () {
		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		aabox = GetComponent<AATargetBox>();
		ctransform = transform;
		aacore.planets.Add(ctransform);
		_planetGrid = Instantiate(aacore.PlanetGridPrefab) as GameObject;
		aagrid = _planetGrid.GetComponent<AAGrid>();
		aagrid.setTarget(transform,gravityWellSize);
		// The delay gives other planets' Start calls time to add themselves to aacore.planets
		// before lanes are built.
		FF.Time.AddTimer(0.5f,1,initLines);
	}
	void Update() {
		if (jumpLanes.Count > 0) {
			if (!bbcore.orders.showBattleGrid) {
				drawLines(false);
				if (aagrid.isVisible) {
					aagrid.showPlanetGrid(false);
				}
			} else {
				drawLines(true);
				if (!aagrid.isVisible) {
					aagrid.showPlanetGrid(true);
				}
			}
			// Availability is updated after drawing, so lanes drawn this frame use last frame's
			// canJump, and freshly built lanes stay hidden for one frame.
			updateLaneAvailibility();
		} else {
			drawLines(false);
		}
	}
	public List<AAFlotilla> getShipsCloseTo(AAFlotilla f) {
		List<AAFlotilla> list = new List<AAFlotilla>();
		foreach (AAFlotilla o in orbitingFlotillas) {
			Vector3 vec = o.ctransform.position - f.ctransform.position;
			float dist = vec.sqrMagnitude;
			// This is squared distance, so the cut-off is about 3.16 units; f itself is included
			// if it is in orbitingFlotillas.
			if (dist <= 10) {
				list.Add (o);
				Debug.Log("Instance adding: " + o);
			}
		}
		return list;
	}
	void OnMouseOver() {
	}
	private void OnMouseExit() {
	}
	private void initLines() {
		foreach (Transform p in aacore.planets) {
			if (p == ctransform) {
				continue;
			}
			JumpLane j = new JumpLane();
			j.toPlanet = p;
			j.toAAPlanet = p.GetComponent<AAPlanet>();
			j.vectorLineType = AACore.LineType.Solid;
			// Two-point continuous line of width 1; drawLines fills in its points.
			j.vectorLine = new Vectrosity.VectorLine("JumpLane", new Vector3[2], aacore.solidLineMaterial, 1.0f, Vectrosity.LineType.Continuous);
			jumpLanes.Add (j);
		}
	}
	private void updateLaneAvailibility() {
		foreach (JumpLane j in jumpLanes) {
			bool allowed = false;
			// The threshold depends on the destination's well: planets 120 apart allow a jump to a
			// Large well (under 300) but not to a Medium one (under 100).
			switch (j.toAAPlanet.gravityWellSize) {
				case GravityWellSize.Small:
					allowed = Vector3.Distance(ctransform.position,j.toPlanet.position) < 50;
					break;
				case GravityWellSize.Medium:
					allowed = Vector3.Distance(ctransform.position,j.toPlanet.position) < 100;
					break;
				case GravityWellSize.Large:
					allowed = Vector3.Distance(ctransform.position,j.toPlanet.position) < 300;
					break;
				case GravityWellSize.VeryLarge:
					allowed = Vector3.Distance(ctransform.position,j.toPlanet.position) < 400;
					break;
			}
			j.canJump = allowed;
		}
	}
	private void drawLines(bool s) {
		if (s) {
			foreach (JumpLane j in jumpLanes) {
				if (j.canJump) {
					Vector3 point1 = j.getEntrancePoint(ctransform,aacore.getGravityWellSize(gravityWellSize));
					Vector3 point2 = j.getExitPoint(j.toPlanet,aacore.getGravityWellSize(j.toAAPlanet.gravityWellSize));
					j.vectorLine.points3[0] = point1;
					j.vectorLine.points3[1] = point2;
					if (!j.vectorLine.active) {
						j.vectorLine.active = true;
					}
				}
			}
		} else {
			foreach (JumpLane j in jumpLanes) {
				j.vectorLine.active = false;
			}
		}
	}
	public enum OrbitalType {
		Planet,Moon,Station
	}
	public enum GravityWellSize {
		Small,Medium,Large,VeryLarge
	}
}
