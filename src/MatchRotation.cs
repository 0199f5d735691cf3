using UnityEngine;

public class MatchRotation : MonoBehaviour {
	
	public Transform camera1; //Camera which rotation will be copied
	public bool matchRotation;
	public bool matchPosition;
	public bool lookAt;
	
	private Transform ctransform; //Itself -- speed optimization

	// Use this for initialization
	void Start () {
		ctransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (matchRotation) {
			ctransform.rotation = camera1.rotation; //Matching rotation
		}
		if (matchPosition) {
			ctransform.position = camera1.position; //Matching position
		}
		// Runs after the position copy, so with both set the object sits on the camera's position
		// and LookAt has no direction to turn to.
		if (lookAt) {
			ctransform.LookAt(camera1.position);
		}
	}
}
