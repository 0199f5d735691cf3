/*
 * Holds per-object visibility flags and a distance test against the main camera. Start must run
 * before withinRangeOfCamera, which reads the Thing component it caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistanceFade : MonoBehaviour {
	
	private Core core;
	private Thing thing;
	private Mechanics mechanics;
	
	private float delayTime;
	
	public List<GameObject> asteroids;
	
	private void Start () {
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		thing = GetComponent<Thing>();
		mechanics = GetComponent<Mechanics>();
		delayTime = Time.time;
	}
	
	public bool isVisible = true;
	public bool	isEnabled = true;
	
	private void Update () {
	
	}
	
	public void showIcon () {
	}
	
	/// <summary>
	/// Tiny hulls count as in range only up to 100 units and every other hull up to 500. E.g. at
	/// 150 units a Tiny is out but a larger hull is in.
	/// </summary>
	public bool withinRangeOfCamera () {
		var distance = Vector3.Distance(transform.position, Camera.main.transform.position);
		if(thing.hullType == Thing.HullTypes.Tiny && distance > 100.0f) {
			return false;
		}
		if(distance > 500.0f) {
			return false;
		}

		return true;
	}
}
