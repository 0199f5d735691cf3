/*
 * Keeps the camera on a sphere around its target, described by yaw, tilt and distance, and eases
 * the actual pose toward desired values that input methods change. ActivateHandler seeds those
 * desired values from the attach point, so it must run before UpdateCamera produces a sensible
 * orbit. Each UpdateCamera call clamps the desired values, measures the camera's real angles and
 * distance from the target, lerps them toward the desired ones, rebuilds position and look
 * rotation, then optionally pulls the camera in front of blocking geometry and turns it out of
 * overlapping colliders.
 */
using UnityEngine;

/// <summary>
/// Orbit Handler.
/// </summary>
public class OrbitHandler : MonoBehaviour, ICamHandler
{
	public OrbitSettings Settings;
	public PositionDefaults Defaults;

	private SpaceCam _cam;
	private CoreCamera _GUICameraScript;

	private float _desiredRotation;
	private float _desiredTilt;
	private float _desiredDistance;
	/// <summary>
	/// Seconds since ActivateHandler reset it, capped at 1 in UpdateCamera.
	/// </summary>
	private float _currDampAdjustTime;

	public bool _isActive;
	
	// Use this for initialization
	public void Start()
	{
		_cam = GetComponent<SpaceCam>();

		// When the camera is detached from the core, no lookup happens and _GUICameraScript stays
		// null.
		if(_cam.detachFromCore == false)
			_GUICameraScript = GameObject.Find("_CoreScripts").GetComponent<CoreCamera>();
	}

	public void setDesiredDistance(float dist){
		_desiredDistance = dist;
	}

	public void setMaxDistance(float dist){
		Settings.MaxDistance = dist;
	}

	public void setMinDistance(float dist){
		Settings.MinDistance = dist;
	}

	public float getDistance(){
		return currDistance;
	}


	#region ICamHandler implementation


	private float currRotation;
	private float currTilt;
	private float currDistance;


	public void UpdateCamera(float deltaTime){
  			if(_cam.Target == null || _cam.AttachTo == null){
  				_cam.FreeFlight();
  				return;
  			}

		ClampDesiredValues();
		
		// damping
		// adjust for time to smooth out for longpress move
		_currDampAdjustTime += deltaTime;
		_currDampAdjustTime = Mathf.Clamp(_currDampAdjustTime, 0f, 1f);
		// The multiplier starts at 10 and falls linearly to 1 over the first second after
		// activation, so catch-up is fast at first; for example, at 0.5 s it is 5.5.
		float dampAdjust = Mathf.Lerp(10f, 1f, _currDampAdjustTime);
		
		// The current angles are re-measured from the real position every frame, so a position
		// changed elsewhere is eased from where it actually is.
		GetValues(_cam.TargetPosition, _cam.CurrentPosition, out currRotation, out currTilt, out currDistance);
		
		currRotation = Mathf.LerpAngle(currRotation, _desiredRotation, deltaTime * Settings.RotationDampening * dampAdjust);
		currDistance = Mathf.Lerp(currDistance, _desiredDistance, deltaTime * Settings.ZoomDampening * dampAdjust);
		currTilt = Mathf.LerpAngle(currTilt, _desiredTilt, deltaTime * Settings.TiltDampening * dampAdjust);
		
		Quaternion rotation = Quaternion.Euler(currTilt, currRotation, 0);
		Vector3 distanceVector = new Vector3(0f, 0f, -currDistance);
		// Places the camera currDistance units behind the target along the direction it faces, so
		// it always looks straight at the target.
		_cam.CurrentPosition = rotation * distanceVector + _cam.TargetPosition;

		_cam.CurrentRotation = Quaternion.LookRotation(_cam.TargetPosition - _cam.CurrentPosition, Vector3.up);

		if(Settings.KeepTargetInSight)
			ZoomToClear(currTilt, currRotation);
		
		if(Settings.CheckCollisions)
			HandleCollisions();
	}

	private void HandleCollisions(){
		if (RotateToClear() && Settings.ShakeOnCollisions) {
			_cam.Shake();
		}
	}
	
	private bool RotateToClear(){
		// The inverted mask makes the overlap test skip the layers listed in IgnoreLayers.
		Collider[] results = Physics.OverlapSphere(_cam.CurrentPosition, Settings.CameraRadius, ~(int)Settings.IgnoreLayers);
		
		if(results.Length <= 0)
			return false;
		
		int leftDegrees = DegreesToClear(-1f);
		int rightDegrees = DegreesToClear(1f);
		
		// A left turn is the default; the right turn wins only when it is strictly shorter. For
		// example, left 10 and right 10 gives -10, and left 30 and right 12 gives +12.
		float dir = leftDegrees * -1f;
		
		if(rightDegrees < leftDegrees)
			dir = rightDegrees;
		
		_desiredRotation += dir;

		return true;
	}
	
	private int DegreesToClear(float deg){
		
		float rot = _desiredRotation;
		
		// Steps one degree of yaw at a time at the desired tilt and distance, returning the first
		// step count whose sphere is free.
		for(int i = 0; i < 180; i++){
			Quaternion r1 = Quaternion.Euler(_desiredTilt, rot, 0);
			Vector3 d1 = new Vector3(0f, 0f, -_desiredDistance);
			Vector3 testPos = r1 * d1 + _cam.TargetPosition;
			
			Collider[] results = Physics.OverlapSphere(testPos, Settings.CameraRadius, ~(int)Settings.IgnoreLayers);
			
			if(results.Length <= 0)
				return i;
			
			rot += deg;
		}
		
		// A result of 180 means no clear yaw was found within half a turn.
		return 180;
	}
	
	// if we think there's line of sight, but can't see the target, zoom until we can see it
	private void ZoomToClear(float currTilt, float currRotation){
		RaycastHit hitInfo;
		
		Vector3 sightDir = (_cam.CurrentPosition - _cam.TargetPosition);
		sightDir.Normalize();
		
		if(Physics.SphereCast(_cam.TargetPosition, Settings.CameraRadius, sightDir, out hitInfo, _desiredDistance, ~(int)Settings.IgnoreLayers))		
		{
			// Puts the camera a quarter unit in front of the hit so the next cast starts clear.
			float newDist = hitInfo.distance - 0.25f;
			
			Quaternion r = Quaternion.Euler(currTilt, currRotation, 0);
			Vector3 d = new Vector3(0f, 0f, -newDist);
			_cam.CurrentPosition = r * d + _cam.TargetPosition;
		}
	}
	
	private void ClampDesiredValues(){
		// Wrapping comes before clamping, so a tilt of 350 is clamped as -10 rather than being
		// pinned at the upper limit.
		_desiredTilt = SpaceCamUtils.WrapAngle(_desiredTilt);
		_desiredTilt = Mathf.Clamp(_desiredTilt, -89f, 89f); // so that Tilt (x) doesn't cross 90 degrees
		_desiredTilt = Mathf.Clamp(_desiredTilt, Settings.MinTilt, Settings.MaxTilt);
		
		_desiredRotation = SpaceCamUtils.WrapAngle(_desiredRotation);
		_desiredRotation = Mathf.Clamp(_desiredRotation, Settings.MinRotation, Settings.MaxRotation);
		
		_desiredDistance = Mathf.Clamp(_desiredDistance, Settings.MinDistance, Settings.MaxDistance);
	}
	
	public void ActivateHandler(){
		if(_cam.Target == null || _cam.AttachTo == null){
			_cam.FreeFlight();	
			return;
		}

		_isActive = true;
		// The desired pose is taken from the attach point and the camera snaps there, so the orbit
		// starts with nothing to ease.
		GetValues(_cam.TargetPosition, _cam.AttachToPosition, out _desiredRotation, out _desiredTilt, out _desiredDistance);
		_cam.CurrentPosition = _cam.AttachToPosition;
		_currDampAdjustTime = 0f;
	}
	
	public void DeactivateHandler(){
		_isActive = false;
	}
	
	public void AddForward (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
		else
			AddZoom(amount);
	}
	
	public void AddStrafe (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
		else
			AddRotation(-amount);
	}
	
	public void AddHeight (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
		else
			AddTilt(amount);
	}
	
	public void AddRotation (float amount)
	{
		_desiredRotation += amount;
	}
	
	public void AddTilt (float amount)
	{
		_desiredTilt += amount;
	}
	
	public void AddZoom (float amount)
	{
		// A positive amount shortens the distance, which zooms in.
		_desiredDistance -= amount;
	}
	
	#endregion
	
	/// <summary>
	/// Measures from 'from' toward 'to': yaw is the Y Euler angle, tilt is the X Euler angle, and
	/// dist is the straight-line length.
	/// </summary>
	void GetValues(Vector3 to, Vector3 from, out float rot, out float tilt, out float dist){
		// calculate the current rotation
		Quaternion rotation = Quaternion.LookRotation(to - from, Vector3.up);
		Vector3 angles = rotation.eulerAngles;
		rot = angles.y;
		tilt = angles.x;
		
		// calculate the current distance
		dist = (to - from).magnitude;
		
		// make sure they're between -180 and 180
		rot = SpaceCamUtils.WrapAngle(rot);
		tilt = SpaceCamUtils.WrapAngle(tilt);
	}
	

}
