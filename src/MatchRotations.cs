using UnityEngine;

public class MatchRotations : MonoBehaviour {
	
	[SerializeField]
	private Transform cameraOne; //First camera
	
	private Transform ctransform; //Itself -- speed optimization

	// Use this for initialization
	void Start () {
		ctransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Copies this object's rotation onto the camera each frame, so the camera turns the same
		// way as this object.
		cameraOne.rotation = ctransform.rotation; //Match rotation to this one
	}
}
