/*
 * Scatters two sets of navpoint objects around this object and hands out random picks from them.
 * CreateFields fills smallTargets and largeTargets, GetTargets draws from one set by hull type,
 * and anchorWaypoints reparents the small set, so CreateFields must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {
	
	public bool debug = false;
	
	public List<GameObject> smallTargets;
	public List<GameObject> largeTargets;
	
	public int smallFieldWidth;
	public int largeFieldWidth;
	public int numberOfNavpoints;
	
	private void Start () {
	
	}
	
	/// <summary>
	/// Tiny and Capital hulls draw from the large set and all others from the small one. Picks may
	/// repeat, but not the same index twice in a row when the set has more than one entry. Since
	/// lastPtr starts at 0, the first pick also avoids index 0.
	/// </summary>
	public List<GameObject> GetTargets(int count, Thing.HullTypes hull) {
		if(hull == Thing.HullTypes.Tiny || hull == Thing.HullTypes.Capital) {
			int ptr;
			int lastPtr = 0;
			List<GameObject> ret = new List<GameObject>();
			for(int i = 0; i < count; i++) {
				ptr = Random.Range(0, largeTargets.Count);
				while(ptr == lastPtr && largeTargets.Count > 1) {
					ptr = Random.Range(0, largeTargets.Count);
				}
				lastPtr = ptr;
				ret.Add(largeTargets[ptr]);
			}
			return ret;
		}
		else {
			int ptr;
			int lastPtr = 0;
			List<GameObject> ret = new List<GameObject>();
			for(int i = 0; i < count; i++) {
				ptr = Random.Range(0, smallTargets.Count);
				while(ptr == lastPtr && smallTargets.Count > 1) {
					ptr = Random.Range(0, smallTargets.Count);
				}
				lastPtr = ptr;
				ret.Add(smallTargets[ptr]);
			}
			return ret;
		}
	}
	
	public void CreateFields () {
		// small
		smallTargets = new List<GameObject>();
		GameObject tmp;
		for(int i = 0; i < numberOfNavpoints; i++) {
			if(debug) {
				tmp = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				// Debug markers are grey-free white spheres, shrunk for the small field and scaled
				// by 50 for the large one so they stay visible at that spread.
				tmp.transform.localScale *= 0.5f;
				tmp.renderer.material.color = Color.white;
			}
			else tmp = new GameObject();
			tmp.name = this.name + "_smallWaypoint_" + i;
			// insideUnitSphere times the width gives a point within that radius, e.g. width 20
			// places the point up to 20 units from this object.
			tmp.transform.position = this.transform.position + (Random.insideUnitSphere * smallFieldWidth);
			smallTargets.Add(tmp);
			tmp.transform.parent = this.transform;
		}
		
		//large
		largeTargets = new List<GameObject>();
		for(int i = 0; i < numberOfNavpoints; i++) {
			if(debug) {
				tmp = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				tmp.transform.localScale *= 50.0f;
				tmp.renderer.material.color = Color.white;
			}
			else tmp = new GameObject();

			tmp.name = this.name + "_largeWaypoint_" + i;
			tmp.transform.position = this.transform.position + (Random.insideUnitSphere * largeFieldWidth);
			largeTargets.Add(tmp);
			tmp.transform.parent = this.transform;
		}
	}
	
	
	/// <summary>
	/// Only the small waypoints move to the anchor, and the large ones stay children of this
	/// object.
	/// </summary>
	public void anchorWaypoints (GameObject anchor) {
		foreach(GameObject wp in smallTargets) {
			wp.transform.parent = anchor.transform;
		}
	}
}
