/*
 * Carries the Grid transform that AAInstallation.Dock parents docked icons under.
 */
using UnityEngine;

public class AAIcon : MonoBehaviour {
	
	public Transform Grid;
	
	void Start () {
	
	}

	void Update () {
		
	}
}
