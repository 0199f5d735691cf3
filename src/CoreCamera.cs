using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Connects game input and events to the SpaceCam handlers on the main camera.
/// </summary>
public class CoreCamera : MonoBehaviour 
{

	public SpaceCam _cam;
	public Camera main;
	public Transform ctransform;
	public Camera planetCam;
	
	public OrbitHandler _orbit;
	TransitionHandler _trans;
	AttachHandler _attach;
	TrackHandler _track;
	FlightHandler _flight;
	
	SpaceCamKeys _keys;
	SpaceCamMouse _mouse;
	
	Core bbcore;
	
	public GameObject _target;
	public bool isCamLocked;
	
	public bool cameraZooming;
	
	public enum CameraSpeed
    {
        Normal,
        Slowed
    }
    CameraSpeed cSpeed;
	
    public CameraSpeed cameraSpeed
    {
        get { return cSpeed;}
        // The setter needs _keys, so setting it before Start throws.
        set 
		{
			cSpeed = value;
			switch(value)
			{
				case CameraSpeed.Normal:
					_keys.MoveSpeed = 40;
					_keys.StrafeSpeed = 30;
					_keys.HeightSpeed = 50;
                break;
				case CameraSpeed.Slowed:
					_keys.MoveSpeed = 10;
					_keys.StrafeSpeed = 5;
					_keys.HeightSpeed = 15;
                break;
			}
		}
    }
	
	void checkCamSpeed()
	{
		// Slows down if any wing leader is within 30 units. With no wing leaders, the speed is not
		// changed.
		foreach(Transform t in bbcore.getAllWLs())
		{
			if(Vector3.Distance(t.position, ctransform.position) < 30)
			{
				cameraSpeed = CameraSpeed.Slowed;
				return;
			}
			else cameraSpeed = CameraSpeed.Normal;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		_cam = main.GetComponent<SpaceCam>();
		_orbit = main.GetComponent<OrbitHandler>();
		_trans = main.GetComponent<TransitionHandler>();
		_attach = main.GetComponent<AttachHandler>();
		_track = main.GetComponent<TrackHandler>();
		_flight = main.GetComponent<FlightHandler>();
		_keys = main.GetComponent<SpaceCamKeys>();
		_mouse = main.GetComponent<SpaceCamMouse>();
		
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		
		camJob = new GameObject();
		camJob.name = "Camera Jobby";
		
		ctransform = main.transform;
	}
	public GameObject camJob;
	private float zoomedFov = 10.0f;
	private float normalFov = 60.0f;
	private float zoomSpeed = 5.0f;
	private float prevdist;
	
	private float oldMouseSpeed;
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			doFlight();
		}
		
		if (Input.GetKey(KeyCode.Z))
		{
			// Holding Z narrows the view toward 10 degrees. Letting go eases it back to 60, and
			// that only runs while the view differs from 60.
			Zoom (zoomedFov, 1);
			cameraZooming = true;

		}
		else if(main && main.fieldOfView != normalFov)
		{
			Zoom (normalFov, 2);
			cameraZooming = false;
		}
		
	}
	
	void Zoom (float targetFov, float mult)
	{
		float fov = main.fieldOfView;
		// The Lerp runs on the core's internal delta time, not Time.deltaTime. mult is not used.
		main.fieldOfView = Mathf.Lerp (fov, targetFov, bbcore.internalDeltaTime * zoomSpeed);
	}
	
	public void setEnabled(bool b)
	{
		_cam.updateEnabled = b;
	}
	
	/// <summary>
	/// Activates or deactivates the objects holding the SpaceCam scripts.
	/// </summary>
	/// <param name="b"></param>
	public void setGameCamEnabled(bool b)
	{
		_cam.gameObject.SetActive(b);
		_orbit.gameObject.SetActive(b);
		_trans.gameObject.SetActive(b);
		_attach.gameObject.SetActive(b);
		_track.gameObject.SetActive(b);
		_flight.gameObject.SetActive(b);
		_keys.gameObject.SetActive(b);
		_mouse.gameObject.SetActive(b);
		if(b)
		{
			// Resets the desired pose to the current one, so re-enabling the camera does not jump
			// to an old target.
			_cam.DesiredPosition = _cam.transform.position;
			_cam.DesiredRotation = _cam.transform.rotation;
		}
	}
	/// <summary>
	/// Sets the target for the camera.
	/// </summary>
	/// <param name="target"></param>
	private void setTarget(GameObject atarget)
	{
		_target = atarget;
	}
	
	public void doAttach(GameObject atarget)
	{
		setTarget(atarget);
		// A null target falls back to free flight.
		if(_target == null) { doFlight(); return; }
		_cam.Attach(_target, new Vector3(0,12,-19), true, 3, 3);
	}
	

	public void doTrack(GameObject atarget)
	{
		setTarget(atarget);
		if(_target == null) { doFlight(); return; }
		_cam.Track(_target, Vector3.zero, false, 1);
	}
	
	public void doLookAt(GameObject atarget)
	{
		Vector3 pos = main.transform.position;
		_cam.MoveToAndLookAt(pos,atarget.transform.position, 0,.5f);
	}
	
	public void moveToAndLookAt(Vector3 moveTo, Transform atarget, float positionTime, float rotationTime)
	{
		_cam.MoveToAndLookAt(moveTo,atarget.position, positionTime,rotationTime);
	}
	
	public void panOutFromPoint(IEnumerable<GameObject> objects, Vector3  from)
	{
		_cam.PanOutFromPoint(objects, from);
	}
	
	public void doOrbit(GameObject atarget)
	{
		setTarget(atarget);
		if(_target == null) { doFlight(); return; }
		float maxDist;
		float minDist;
		
		// Distances come from the target's ship attributes, so the target must be registered in
		// core.things. maxDist is read but not used.
		minDist = bbcore.things[atarget].shipAttributes.minCamDistance;
		maxDist = bbcore.things[atarget].shipAttributes.maxCamDistance;
		
		// Orbit starts just outside the minimum distance, e.g. min 5 gives 5.35.
		float orbitMinDistance = minDist+0.35f;


		_orbit.setMinDistance(minDist);
		_orbit.setDesiredDistance(orbitMinDistance);
		
		Vector3 offset = SpaceCamUtils.CalcFlyToOffset(_cam.CurrentPosition, _target.transform.position, orbitMinDistance);
		_cam.Orbit(_target, offset, false, 2, 1);
	}
	
	public void doOrbit(GameObject atarget, float minDist, float maxDist)
	{
		setTarget(atarget);
		if(_target == null) { doFlight(); return; }
		// This overload uses a 0.5 margin instead of 0.35.
		float orbitMinDistance = minDist+0.5f;


		_orbit.setMinDistance(minDist);
		_orbit.setDesiredDistance(orbitMinDistance);
		
		Vector3 offset = SpaceCamUtils.CalcFlyToOffset(_cam.CurrentPosition, _target.transform.position, orbitMinDistance);
		_cam.Orbit(_target, offset, false, 2, 1);
	}
	
	public float getCameraDistance()
	{
		return _orbit.getDistance();
	}
	
	//Returns true if either shift key is down.
	public bool shiftIsDown()
	{
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) return true;
		else return false;
	}
	
	public void doRandomPosition()
    {
        // Places the camera 100 units from the origin in a random direction, facing the origin.
        Vector3 camPos = Random.onUnitSphere * 100.0f;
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
        _cam.Shake(new ShakeSettings(20, // Iterations
            0.05f, // Timestep
            1f, // Positional radius
            0.8f, // Positional distance
            3f, // Rotational radius
            0.75f)); // Rotational distance
	}
	
	public void doFlyTo(GameObject atarget)
	{
		setTarget(atarget);
        Vector3 offset = SpaceCamUtils.CalcFlyToOffset(_cam.CurrentPosition, _target.transform.position, 10f);
	}
	
	/// <summary>
	/// Moves the camera relative to a transforms z axis.
	/// </summary>
	/// <param name="lookat"></param>
	/// <param name="dist"></param>
	/// <param name="backdist"></param>
	/// <param name="posTime"></param>
	/// <param name="rotTime"></param>
	public void doMoveCamera(Transform lookat, float dist, float backdist, float posTime = 3, float rotTime = 2)
	{
		Vector3 position;
		
		// Place the camera dist units up in the local y direction and backdist units behind.

	    position = lookat.position + lookat.up * dist + -lookat.forward * (backdist);

	    // Find the direction towards the target's position in world space.
	    Vector3 direction = lookat.position - position;

	    // Create a new target orientation that the camera will rotate towards
	    Quaternion targetOrientation = Quaternion.LookRotation(direction);
		_cam.MoveTo(position, targetOrientation, posTime, rotTime);
	}
	
	public void doMoveCameraBack(float backdist)
	{
		Vector3 position;
		
		// Move the camera backdist units back and backdist units to the right.

	    position = _cam.CurrentPosition + -_cam.transform.forward * (backdist) + _cam.transform.right * (backdist);

	    // Find the direction towards the target's position in world space.
	    Vector3 direction = _target.transform.position - position;

	    // Create a new target orientation that the camera will rotate towards
	    Quaternion targetOrientation = Quaternion.LookRotation(direction);
		
		_cam.MoveTo(position, targetOrientation, 1, 3);
		
		isCamLocked = false;
	}
	
	/// <summary>
	/// Forces mouse look regardless of if the middle mouse button is pressed.
	/// </summary>
	/// <param name="on"></param>
	public void lockMouseLook(bool on)
	{
		_mouse.ForceMouseLook = on;
	}
	
	public void lockMouseZoom(bool on)
	{
		if(on)
		{
			// Stores the current zoom speed so that unlocking can restore it. A second lock keeps
			// the stored value.
			if(_mouse.ZoomSpeed != 0) oldMouseSpeed = _mouse.ZoomSpeed;
			_mouse.ZoomSpeed = 0;
		}
		else
		{
			_mouse.ZoomSpeed = oldMouseSpeed;
		}
	}
}
