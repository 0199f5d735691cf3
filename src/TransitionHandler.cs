/*
 * Runs a scripted move and turn from the camera's pose at Begin to an end pose, with separate
 * durations for moving and turning, each eased by a quarter sine. When a target or attach point
 * exists, the live position and look direction replace the fixed end values. Once both timers have
 * run out, it applies the stored end target, attach object and mode. Begin must be called before
 * UpdateCamera because it sets the durations and start pose. Input either does nothing or breaks
 * the script according to the settings.
 */
using UnityEngine;

/// <summary>
/// Transition handler.
/// </summary>
public class TransitionHandler : MonoBehaviour, ICamHandler
{
	public TransitionSettings Settings;

	private SpaceCam _cam;

	private float _scriptTime;
	private float _scriptMoveTime;
	private float _scriptRotTime;

	private Vector3 _scriptStartPos;
	private Vector3 _scriptEndPos;
	private Quaternion _scriptStartRot;
	private Quaternion _scriptEndRot;

	private GameObject _scriptEndTarget;
	private GameObject _scriptEndAttachTo;

	private SpaceCamMode _scriptEndMode;

	// Use this for initialization
	public void Start()
	{
		_cam = GetComponent<SpaceCam>();
	}

	#region ICamHandler implementation

	public void UpdateCamera(float deltaTime){
		// update time
		_scriptTime += deltaTime;
		
		// pos
		float posTime = Mathf.Clamp(_scriptTime / _scriptMoveTime, 0f, 1f);
		// The quarter sine is an ease-out: at half the time it has covered about 70.7% of the way.
		posTime = Mathf.Sin(posTime * Mathf.PI * 0.5f);
		
		Vector3 currEndPos = _scriptEndPos;
		
		if(_cam.AttachTo != null)
			currEndPos = _cam.AttachToPosition;
		
		_cam.CurrentPosition = Vector3.Lerp(_scriptStartPos, currEndPos, posTime);
		
		// rot
		float rotTime = Mathf.Clamp(_scriptTime / _scriptRotTime, 0f, 1f);
		rotTime = Mathf.Sin(rotTime * Mathf.PI * 0.5f);
		
		Quaternion currEndRot = _scriptEndRot;
		
		if(_cam.Target != null)
			currEndRot = Quaternion.LookRotation(_cam.TargetPosition - _cam.CurrentPosition, Vector3.up);
		
		_cam.CurrentRotation = Quaternion.Slerp(_scriptStartRot, currEndRot, rotTime);
		
		if(Settings.ShakeOnCollisions)
			CheckCollisions();
		
		// The script ends on the frame in which both timers have passed their durations, after the
		// final pose has been applied.
		if(ScriptIsRunning == false)
			EndTransition();
	}
	
	private void CheckCollisions(){
		if(Physics.CheckSphere(_cam.CurrentPosition, Settings.CameraRadius, ~(int)Settings.IgnoreLayers)){
			_cam.Shake();
		}
	}


	public void Begin(Vector3 position, float positionTime, Quaternion rotation, float rotationTime, GameObject endTarget, GameObject endAttachTo, SpaceCamMode endMode){
		// make sure everything is set up
		if(!_cam)
			Start();

		// set up the script
		_scriptTime = 0f;
		
		_scriptMoveTime = positionTime;
		_scriptStartPos = _cam.CurrentPosition;
		_scriptEndPos = position;

		_scriptRotTime = rotationTime;
		_scriptStartRot = _cam.CurrentRotation;
		_scriptEndRot = rotation;
		
		_scriptEndTarget = endTarget;
		_scriptEndAttachTo = endAttachTo;
		_scriptEndMode = endMode;
	}

	private void EndTransition(){
		// The existing offsets and relative flags are kept; only the target, attach object and
		// mode change.
		_cam.SetTarget(_scriptEndTarget, _cam.TargetOffset, _cam.TargetOffsetIsRelative);
		_cam.SetAttachTo(_scriptEndAttachTo, _cam.AttachOffset, _cam.AttachOffsetIsRelative);
		_cam.Mode = _scriptEndMode;
	}

	private bool ScriptIsRunning { get { return (_scriptTime < _scriptMoveTime || _scriptTime < _scriptRotTime); } }

	public void ActivateHandler(){
	}

	public void DeactivateHandler(){
	}

	public void AddForward (float amount)
	{
		if(Settings.BreakOnMove)
			HandleBreak();
	}

	public void AddStrafe (float amount)
	{
		if(Settings.BreakOnMove)
			HandleBreak();
	}

	public void AddHeight (float amount)
	{
		if(Settings.BreakOnMove)
			HandleBreak();
	}

	public void AddRotation (float amount)
	{
		if(Settings.BreakOnRotate)
			HandleBreak();
	}

	public void AddTilt (float amount)
	{
		if(Settings.BreakOnRotate)
			HandleBreak();
	}

	public void AddZoom (float amount)
	{
		if(Settings.BreakOnZoom)
			HandleBreak();
	}

	#endregion

	private void HandleBreak(){
		switch(Settings.BreakMode){
		// Instant makes ScriptIsRunning false, so the next update snaps both eases to 1 and ends
		// the script.
		case TransitionBreakMode.Instant: _scriptTime = float.MaxValue; break;
		// FastComplete restarts from the current pose toward the same end, lasting
		// ScriptBreakSeconds for both move and turn.
		case TransitionBreakMode.FastComplete: Begin(_scriptEndPos, Settings.ScriptBreakSeconds, _scriptEndRot, Settings.ScriptBreakSeconds, _scriptEndTarget, _scriptEndAttachTo, _scriptEndMode); break;
		case TransitionBreakMode.SwitchToFlight: _cam.FreeFlight(); break;
		}
	}
}
