using UnityEngine;
using System.Xml.Serialization;

public class FCCamera : MonoBehaviour {

	//The private debug cam information
	private bool debugCam;
	//A "lerp" var that determines how fast the camera should turn to its new rotation
	private float rotLerp;
	//A "lerp" var that determines how fast the camera should move to its new position
	private float posLerp;
	//The how fast the camera moves in debug mode
	private float translationSpeed;
	//The private debug cam vector information
	private Vector2 pCamRotation;

	//The public camera prime component
	public Camera pCam;
	//The public camera secondary component
	public Camera sCam;

	private void Awake () {
		Init ();
	}
	//The camera init, initializes camera variables
	private void Init () {
		//Intialization variable
		debugCam = false;
		rotLerp = 10.0f;
		posLerp = 5.0f;
		translationSpeed = 2.0f;
	}

	//The camera translation method, translates the camera
	public void Translate (Vector3 translation) {
		if(debugCam)
			pCam.transform.Translate(translation * translationSpeed * Time.deltaTime);
	}
	
	//The camera "set position" method, moves the camera towards a position
	public void SetPosition (Vector3 position) {
		// Moves a fraction Time.deltaTime * posLerp of the remaining distance, so it must be
		// called every frame; at 60 fps that is about 8% per call, approaching the target without
		// ever exactly reaching it.
		pCam.transform.position = Vector3.Lerp (pCam.transform.position, position, Time.deltaTime * posLerp);
	}
	
	//The camera "set rotation" method, sets the camera rotation to a quaternion
	public void SetRotation (Quaternion rotation) {
		pCam.transform.rotation = rotation;
		// The secondary camera copies the rotation after it is set so both views stay aligned.
		sCam.transform.rotation = pCam.transform.rotation;
	}
	
	//The camera "look at" method
	public void LookAt (Vector3 position, Vector3 up) {
		pCam.transform.rotation = Quaternion.LookRotation((position - pCam.transform.position).normalized, up);
		sCam.transform.rotation = pCam.transform.rotation;
	}
	
	//The camera "get rotation" method
	public Quaternion GetRotation () {
		return pCam.transform.rotation;
	}

	//The camera update camera function, this gets called every frame and updates all camera information
	private void UpdateCamera () {
		if(debugCam){
			pCamRotation += Vector2.ClampMagnitude (FC.Input.GetMouse(), 2.0f);
			// Pitch is held to ±90 degrees so the view cannot flip over the top.
			pCamRotation.y = Mathf.Clamp(pCamRotation.y, -90.0F, 90.0F);
			if(pCamRotation.x >= 180.0f)
				pCamRotation.x = -179.0f;
			if(pCamRotation.x <= -180.0f)
				pCamRotation.x = 179.0f;
			// Mouse y drives pitch about the x axis and mouse x drives yaw about the y axis.
			pCam.transform.rotation = Quaternion.Slerp(pCam.transform.rotation, Quaternion.Euler(new Vector3(pCamRotation.y, pCamRotation.x, 0.0f)), Time.deltaTime*5.0f);
			sCam.transform.rotation = pCam.transform.rotation;
		}
	}

	void Update () {
		UpdateCamera();
	}
}
