/*
 * Follows a target from a free position: each frame the camera eases toward DesiredPosition and
 * turns to face the target, and it falls back to free flight when there is no target. Zoom input
 * slides DesiredPosition along the current view direction, move and rotate input can break out to
 * free flight, and optional collision handling pushes DesiredPosition clear.
 */
using UnityEngine;

/// <summary>
/// Track handler.
/// </summary>
public class TrackHandler : MonoBehaviour, ICamHandler
{
	public TrackSettings Settings;

	private SpaceCam _cam;

	// Use this for initialization
	public void Start()
	{
		_cam = GetComponent<SpaceCam>();
	}

	#region ICamHandler implementation

	public void UpdateCamera(float deltaTime){
		if(_cam.Target == null){
			_cam.FreeFlight();
			return;
		}

		// With the default speed of 5 and a 0.02 s frame, the camera covers 10% of the remaining
		// gap; Lerp clamps the factor so it never exceeds 1.
		float dampAdjust = Mathf.Lerp(0f, 1f, deltaTime * Settings.RotationDampening);
		_cam.CurrentPosition = Vector3.Lerp(_cam.CurrentPosition, _cam.DesiredPosition, dampAdjust);
		Quaternion rot = Quaternion.LookRotation(_cam.TargetPosition - _cam.CurrentPosition, Vector3.up);
		_cam.CurrentRotation = rot;
		// DesiredRotation is kept equal to the look rotation so that AddZoom moves along the
		// current view line.
		_cam.DesiredRotation = rot;
		
		if(Settings.CheckCollisions)
			HandleCollisions();
	}

	private void HandleCollisions(){
		Vector3 newPos;
		bool adjusted = SpaceCamUtils.MoveToClear(_cam.CurrentPosition, Settings.CameraRadius, Settings.IgnoreLayers, out newPos);
		
		if(adjusted){
			_cam.DesiredPosition = newPos;
			
			if(Settings.ShakeOnCollisions)
				_cam.Shake();
		}
	}

	public void ActivateHandler(){
		if(_cam.Target == null){
			_cam.FreeFlight();
			return;
		}

		// Tracking never uses an attach point, so ActivateHandler clears it.
		_cam.ClearAttachTo();
	}

	public void DeactivateHandler(){
	}

	public void AddForward (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
	}

	public void AddStrafe (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
	}

	public void AddHeight (float amount)
	{
		if(Settings.BreakOnMove)
			_cam.FreeFlight();
	}

	public void AddRotation (float amount)
	{
		if(Settings.BreakOnRotate)
			_cam.FreeFlight();
	}

	public void AddTilt (float amount)
	{
		if(Settings.BreakOnRotate)
			_cam.FreeFlight();
	}

	public void AddZoom (float amount)
	{
		if(Settings.AllowZoom){
			float currentDist = (_cam.TargetPosition - _cam.DesiredPosition).magnitude;
			// For example, a distance of 30, an amount of 1 and the default multiplier give 20; an
			// amount of 3 gives 0, which is raised to MinZoom.
			currentDist = currentDist - (amount * Settings.ZoomSpeedMult);
			
			if(currentDist < Settings.MinZoom)
				currentDist = Settings.MinZoom;
			
			// Places the desired point the given distance behind the target, opposite the view
			// direction.
			_cam.DesiredPosition = _cam.TargetPosition - (_cam.DesiredRotation * (Vector3.forward * currentDist));
		}else if(Settings.BreakOnZoom){
			_cam.FreeFlight();
		}
	}

	#endregion
}
