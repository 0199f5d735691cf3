/*
 * A front end for the SpaceCam rig on the main camera. Start collects the rig's handler
 * components. Each do method records a target and asks SpaceCam to attach, track, orbit, move or
 * shake. Attach, track and orbit fall back to free flight when the target is null. Pressing Escape
 * in any frame returns to free flight, and setGameCamEnabled switches every handler on or off as a
 * group.
 */
using System;
using UnityEngine;

public class AACoreCamera : MonoBehaviour {

	public SpaceCam _cam;
	public Camera main;
	public Camera planetCam;
	public Camera backgroundCam;
	public OrbitHandler _orbit;
	TransitionHandler _trans;
	AttachHandler _attach;
	TrackHandler _track;
	FlightHandler _flight;
	SpaceCamKeys _keys;
	SpaceCamMouse _mouse;
	GFRectGrid grid;
	AACore aacore;

	[SerializeField]
	public GameObject _target;//the pivot point for the orbit

	public bool isCamLocked;

	float prevdist;

	void Start() 
	{
		// main must be assigned and carry all of these components. Any do method called before
		// Start reaches null handlers.
		_cam = main.GetComponent<SpaceCam>();
		_orbit = main.GetComponent<OrbitHandler>();
		_trans = main.GetComponent<TransitionHandler>();
		_attach = main.GetComponent<AttachHandler>();
		_track = main.GetComponent<TrackHandler>();
		_flight = main.GetComponent<FlightHandler>();
		_keys = main.GetComponent<SpaceCamKeys>();
		_mouse = main.GetComponent<SpaceCamMouse>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			doFlight();
	}
	
	void setTarget(GameObject atarget) {
 		_target = atarget;
	}
	
	#region cool camera things
	
	public void doAttach(GameObject atarget) 
	{
		setTarget(atarget);
		// A null target falls back to free flight.
		if (_target==null) { doFlight(); return; }
		_cam.Attach(_target, new Vector3(0,12,-19), true, 3, 3);
	}
	
	public void doTrack(GameObject atarget) 
	{
		setTarget(atarget);
		if (_target==null) { doFlight(); return; }
		_cam.Track(_target, Vector3.zero, false, 1);
	}
	
	
	public void doOrbit(GameObject atarget, float minDist, float maxDist)
	{
		setTarget(atarget);
		if (_target==null) { doFlight(); return; }

		// The orbit settles at half the maximum distance, for example 20 units when maxDist is 40.
		// minDist is passed to the orbit handler.
		float desiredDist = maxDist / 2;
		_orbit.setMinDistance(minDist);

		//desire to transition from current dist to the desired dist
		_orbit.setDesiredDistance(desiredDist);

		//what should the offset be to move there
		Vector3 destOffset = SpaceCamUtils.CalcFlyToOffset(_cam.CurrentPosition, _target.transform.position, desiredDist);

		_cam.Orbit(_target, destOffset, false, 2, 1);
	}
	
	public float getCameraDistance() {
		return _orbit.getDistance();
	}
	
	public bool shiftIsDown() 
	{
		return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
	}
	
	public void doRandomPosition() 
	{
		// Picks a point 100 units from the world origin in a random direction and turns the camera
		// to look back at the origin.
		Vector3 camPos = UnityEngine.Random.onUnitSphere * 100;
		Quaternion camRot = Quaternion.LookRotation(-camPos, Vector3.up);
		_cam.MoveTo(camPos, camRot, 3, 3);
	}
	
	public void doFlight()
	{
		isCamLocked = false;
		_cam.FreeFlight();
	}
	
	public void doShake()
	{
		_cam.Shake(new ShakeSettings(20, .05f, 1, .8f,3, 0.75f));
	}
	
	public void doFlyTo(GameObject atarget)
	{ 
		setTarget(atarget);

		Vector3 dest = SpaceCamUtils.CalcFlyToOffset(_cam.CurrentPosition, _target.transform.position, 10);
		
	}
	#endregion

	public void doMoveCamera(Vector3 lookat, float dist, float backdist, float posTime=3, float rotTime=2)
	{
		 // The camera goes dist above and backdist toward world -z from lookat, aimed at it. For
		 // example, lookat at the origin with dist 10 and backdist 20 puts it at (0, 10, -20).
		 Vector3 camPos = lookat + Vector3.up*dist + -Vector3.forward*backdist;
		 Vector3 vDiff = lookat-camPos;
		 Quaternion camRot = Quaternion.LookRotation(vDiff);
		 _cam.MoveTo(camPos, camRot, posTime, rotTime);
	}

	public void doMoveCameraBack(float backdist) {
		 // Steps back and to the right along the camera's own axes, backdist each way, then aims
		 // at _target, which must already be set.
		 Vector3 camPos = _cam.CurrentPosition + -_cam.transform.forward*backdist + _cam.transform.right*backdist;
		 Vector3 vDiff = _target.transform.position-camPos;
		 Quaternion camRot = Quaternion.LookRotation(vDiff);
		 _cam.MoveTo(camPos, camRot, 1, 3);
		 isCamLocked = false;
	}

	public void lockMouseLook(bool on)
	{
		_mouse.ForceMouseLook = on;
	}
	
	public void lockMouseZoom(bool on)
	{
		// A speed of 0 stops zooming; turning the lock off restores a speed of 300.
		if(on)
			_mouse.ZoomSpeed =  0;
		else
			_mouse.ZoomSpeed = 300;
	}
	
	public void setGameCamEnabled(bool b)
	{
		// All handlers are switched together so that no single one keeps driving the camera while
		// the others are off.
		_cam.active = b;
		_orbit.active = b;
		_trans.active = b;
		_attach.active = b;
		_track.active = b;
		_flight.active = b;
		_keys.active = b;
		_mouse.active = b;
		
		if(b)
		{
			//Reset desired values to whatevers current
			//This prevents a snap when going back to control
			_cam.DesiredPosition = _cam.transform.position;
			_cam.DesiredRotation = _cam.transform.rotation;
		}
	}
}
