/*
 * Spawns a faction's fleet one second after start, one flotilla per Fleet entry. Each is placed
 * above StartingLocation, turned toward StartingPlanet and registered in that planet's orbiting
 * list and faction bucket. With randomStartLocation, each flotilla picks its own random planet and
 * drags StartingLocation and StartingPlanet along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AAPlayer : MonoBehaviour {
	public List<FleetFlotillaConfig> Fleet;
	public List<FlotillaIcons> UIIcons;
	public enum FlotillaName {
		Alpha,Beta,Gamma,Delta,Epsilon,Zeta,Eta
	};
	[System.Serializable]
	public class FlotillaIcons {
		public FlotillaName flotillaName;
		public Transform UIIcons;
		public string flotillaSymbol;
		public UIFlotilla script;
	}
	[System.Serializable]
	public class FleetFlotillaConfig {
		public FlotillaName flotillaName;
		public List<AAFlotilla.FlotillaWingConfig> flotillas;
		public bool canHavePreciseWeapons = true;
	}
	public Transform StartingPlanet;
	public Transform StartingLocation;
	public Mechanics.Factions faction;
	public Mechanics.Mentality mentality;
	public bool isPlayer;
	public bool randomStartLocation;
	public bool autoPatrol;
	public bool randomJump;
	private AACore aacore;
	private Core bbcore;
	private int counter = -1;
	void Start () {
		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		FF.Time.AddTimer(1,1,generateTraffic);
	}
	void Update () {
	}
	public void generateTraffic() {
		foreach (FleetFlotillaConfig fc in Fleet) {
			GameObject spawnFlotilla = Instantiate(aacore.blankFlotillaPrefab) as GameObject;
			AAFlotilla f = spawnFlotilla.GetComponent<AAFlotilla>();
			f.faction = faction;
			f.flotillaWingsConfig = fc.flotillas;
			f.state = AACore.FlotillaState.Stopped;
			f.mentality = mentality;
			f.InitFlotilla();
			if (!randomStartLocation) {
				f.orbitingPlanet = StartingPlanet.GetComponent<AAPlanet>();
			} else {
				f.orbitingPlanet = aacore.planets[Random.Range(0,aacore.planets.Count)].GetComponent<AAPlanet>();
				// StartingLocation keeps its offset from the planet: a move from a planet at
				// (0,0,0) to one at (100,0,0) shifts a location at (10,0,0) to (110,0,0).
				StartingLocation.position += f.orbitingPlanet.transform.position - StartingPlanet.position;
				StartingPlanet = f.orbitingPlanet.transform;
			}
			f.orbitingPlanet.orbitingFlotillas.Add(f);
			spawnFlotilla.transform.position = startPosition();
			spawnFlotilla.transform.LookAt(StartingPlanet);
			f.showFlotillaFake = true;
			f.autoPatrol = autoPatrol;
			f.randomJump = randomJump;
			// StartingPlanet matches f.orbitingPlanet in both branches, so the faction bucket and
			// the orbiting list are on the same planet.
			StartingPlanet.GetComponent<AAPlanet>().addToFlotillaList(f,faction);
		}
	}
	public Vector3 startPosition() {
		// counter starts at -1, so flotillas sit 0, 15, 30 units above StartingLocation in spawn
		// order.
		counter++;
		return StartingLocation.transform.position + new Vector3(0,counter*15,0);
	}
}
