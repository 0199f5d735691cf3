using UnityEngine;

/// <summary>
/// Holds the core and this object's Thing for mouse-over handling.
/// </summary>
public class MouseOver : MonoBehaviour {
	
	private Core core;
	private Thing thing;

	void Start () {
		// Grab the controller that stores all of our entities
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		thing = transform.GetComponent<Thing>();
	}
	
	void OnMouseOver () {

	}
	
	void OnMouseExit(){

	}
}
