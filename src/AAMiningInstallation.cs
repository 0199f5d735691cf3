/*
 * At start, spawns generateNoOfFlotillas flotillas near this object, takes their faction from the
 * sibling AAInstallation and sets this script and object as their home.
 */
using UnityEngine;

public class AAMiningInstallation : MonoBehaviour {

	public AAAsteroidFieldGenerator afg;

	public float generateNoOfFlotillas;

	private AAInstallation aainstallation;

	private AACore aacore;

	private Transform ctransform;

	void Start () {

		aainstallation = GetComponent<AAInstallation>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();

		ctransform = transform;

		generateTraffic();

	}
	
	public void generateTraffic() {

		// The count is a float, so 2.5 runs for i = 0, 1 and 2 and spawns three.
		for (int i = 0; i < generateNoOfFlotillas; i++) {

			GameObject spawnFlotilla;

			spawnFlotilla = Instantiate(aacore.FlotillaPrefab) as GameObject;

			spawnFlotilla.transform.position = ctransform.position + (Random.insideUnitSphere*10);

			AAFlotilla f = spawnFlotilla.GetComponent<AAFlotilla>();

			f.faction = aainstallation.faction;

			f.homeMiningScript = this;

			f.home = gameObject;

		}

	}

}
