/*
 * Free-fly camera: held keys move it along its own axes at a speed timed in real seconds, and a
 * right-mouse drag turns it relative to where the drag began.
 */
using UnityEngine;

public class CameraFlyController : MonoBehaviour {

	private Transform tr;	
	private Vector3 mpStart;		//mousepositon at start
	private Vector3 originalRotation;
	float speed = 4.0f;
	float lastTime;
	
	void Awake(){
		tr = GetComponent<Transform>();		
		lastTime = Time.realtimeSinceStartup;
		}

	void Update(){
		float forward = 0;
		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) forward++;
		if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) forward--;
		float right = 0;
		if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) right++;
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) right--;
		float vertical = 0;
		if(Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space)) vertical++;
		if(Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.C)) vertical--;
		
		// Real time since the last frame is used, so movement keeps working when Time.timeScale is
		// zero.
		float deltaT = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		// The key vector is turned into world space along the camera's axes, and LeftShift doubles
		// the base 4 units per second to 8.
		tr.position += tr.TransformDirection(new Vector3(right, vertical, forward) * speed * (Input.GetKey(KeyCode.LeftShift)? 2 : 1) * deltaT);
				
		//Right mouse rotation
		Vector3 mp = Input.mousePosition;
		if(Input.GetMouseButtonDown(1)) {
			originalRotation = tr.localEulerAngles;
			mpStart = mp;
		}
		if(Input.GetMouseButton(1)){			
			// Drag offset as a fraction of the screen, with y flipped so that dragging upward
			// gives a negative pitch change.
			Vector2 dif = new Vector2((mp.x - mpStart.x)/Screen.width, (mpStart.y - mp.y) /Screen.height);
			// A drag across the full screen width adds 360 degrees of yaw, and half the height
			// adds 180 degrees of pitch.
			tr.localEulerAngles = originalRotation + new Vector3(dif.y * 360, dif.x * 360, 0);
		}			
	}
	
}
