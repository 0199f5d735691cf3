/*
 * Acts as an enemy entry point. Each TrafficGenerator becomes ready after its spawnPause timer.
 * generateTraffic then spawns one flotilla per ready generator below its cap, registers it with
 * the target planet and clears ready. While the arrow is active it pulses with the shared fx alpha
 * and is held at the height of the active grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AAJumpPoint : MonoBehaviour {
	public List<TrafficGenerator> traffic;
	public float jumpPointRange;
	public Image Arrow;
	private Transform arrowCanvas;
	private AACore aacore;
	private Core bbcore;
	void Start () {
		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		arrowCanvas = Arrow.transform.parent;
		foreach (TrafficGenerator tg in traffic) {
			tg.startTimer();
		}
	}
	public void setReady() {
		foreach (TrafficGenerator gen in traffic) {
			gen.setReady ();
		}
	}
	public void Update() {
		if (Arrow.active) {
			Arrow.color = new Color(Arrow.color.r,Arrow.color.g,Arrow.color.b,bbcore.fx.alphaFloat);
			// bbcore.ux.grid is the target planet's grid, registered by AAGrid.Start.
			arrowCanvas.position = new Vector3(arrowCanvas.position.x,bbcore.ux.grid.transform.position.y,arrowCanvas.position.z);
		}
	}
	public void generateTraffic() {
		foreach (TrafficGenerator tg in traffic) {
			if (tg.ready) {
				if (tg.curNumberOfFlotillas < tg.maxAllowedFlotillas) {
					// PossibleFlotillas needs at least one entry here, because the index comes
					// from Random.Range over its count.
					AAPlayer.FleetFlotillaConfig randomFeet = tg.PossibleFlotillas[Random.Range(0,tg.PossibleFlotillas.Count)];
					GameObject go = Instantiate(aacore.blankFlotillaPrefab) as GameObject;
					AAFlotilla f = go.GetComponent<AAFlotilla>();
					f.faction = tg.faction;
					f.flotillaWingsConfig = randomFeet.flotillas;
					f.state = AACore.FlotillaState.Stopped;
					f.mentality = tg.mentality;
					f.InitFlotilla();
					f.orbitingPlanet = aacore.TARGET_PLANET.GetComponent<AAPlanet>();
					f.showFlotillaFake = true;
					f.orbitingPlanet.addToFlotillaList(f,tg.faction);
					f.jumpPoint = tg;
					go.transform.position = startPosition();
					// This count is what AAGameController.CheckAvailable waits to see back at zero
					// before arming the next wave.
					tg.curNumberOfFlotillas++;
					tg.ready = false;
				}
			}
		}
	}
	public Vector3 startPosition() {
		// Example: jumpPointRange 100 gives x and z offsets in -50..50, while the integer
		// Random.Range for height gives -50..49.
		Vector2 point = new Vector2(Random.Range(-jumpPointRange/2, jumpPointRange/2),Random.Range(-jumpPointRange/2, jumpPointRange/2));
		float upDown = Random.Range(-50,50);
		return transform.position + new Vector3(point.x,upDown,point.y);
	}
	[System.Serializable]
	public class TrafficGenerator {
		public bool ready;
		public int maxAllowedFlotillas;
		public int curNumberOfFlotillas;
		public Mechanics.Factions faction;
		public Mechanics.Mentality mentality;
		public List<AAPlayer.FleetFlotillaConfig> PossibleFlotillas;
		public float spawnPause = 10.0f;
		public void startTimer() {
			FF.Time.AddTimer(spawnPause,setReady);
		}
		public void setReady() {
			ready = true;
		}
	}
}
