using UnityEngine;

public class AttachHandler : MonoBehaviour, ICamHandler {
  public AttachSettings Settings;
  public PositionDefaults Defaults;
  
  private SpaceCam _cam;
  
  private Quaternion _origRotation;
  private float _desiredRotation;
  private float _desiredTilt;
  
  public void Start() {
    _cam = GetComponent<SpaceCam>();
  }
  
  public void UpdateCamera(float deltaTime) {
    if (_cam == null) {
      return;
    }
    
    // Defensive - Make sure object we're attached to wasn't destroyed since our last update
    if (_cam.AttachTo == null) {
      _cam.FreeFlight();
      return;
    }
    
    // Make sure desired rotations are within bounds
    _desiredTilt = Mathf.Clamp(_desiredTilt, -89f, 89f); // Need to clamp this seperately
    _desiredTilt = Mathf.Clamp(SpaceCamUtils.WrapAngle(_desiredTilt), Settings.MinTilt, Settings.MaxTilt);
    _desiredRotation = Mathf.Clamp(SpaceCamUtils.WrapAngle(_desiredRotation), Settings.MinRotation, Settings.MaxRotation);

    // Always move to the position we're meant to be attached to
    _cam.CurrentPosition = _cam.AttachToPosition;
    
    Quaternion desiredRotation = Quaternion.identity;
    if (Settings.KeepRelative) {
      // Tilt goes first, about the object's right axis, then the turn about its up axis, so the
      // view follows the object's orientation.
      desiredRotation =	Quaternion.AngleAxis(_desiredTilt, _cam.AttachTo.transform.right) * _cam.AttachTo.transform.rotation; // Tilt up/down
      desiredRotation = Quaternion.AngleAxis(_desiredRotation, _cam.AttachTo.transform.up) * desiredRotation; // Rotate left/right
    } else {
      // Offsets are added to the rotation held when the handler was activated.
      desiredRotation = Quaternion.Euler(_origRotation.eulerAngles + new Vector3(_desiredTilt, _desiredRotation, 0));
    }
    
    // Lerp clamps to 0..1. For example, a frame of 0.02 s with dampening 5 gives 0.1, covering 10%
    // of the remaining turn.
    float dt = Mathf.Lerp(0f, 1f, deltaTime * Settings.RotationDampening);
    _cam.CurrentRotation = Quaternion.Slerp(_cam.CurrentRotation, desiredRotation, dt);
  }
  
  public void ActivateHandler() {   
    // Defensive - shouldn't happen, but if we're not attached to anything, we're not "attached"
    if (_cam.AttachTo == null) {
      _cam.FreeFlight();
      return;
    }
    
    _origRotation = _cam.CurrentRotation;
    
    if (Settings.KeepRelative) {
      _desiredRotation = 0;
      
      // The starting tilt matches the line from the offset back toward the attached object,
      // wrapped to -180..180 so an upward look is not clamped as a steep downward one.
      Quaternion offsetRot = Quaternion.LookRotation(-_cam.AttachOffset, _cam.AttachTo.transform.up);
      _desiredTilt = SpaceCamUtils.WrapAngle(offsetRot.eulerAngles.x);
    } else {
      _desiredRotation = 0;
      _desiredTilt = 0;
    }
    
    _cam.ClearTarget();
  }
  
  public void DeactivateHandler() {
    _cam.OrientUp();
  }
    
  public void AddForward(float amount) {
    // Any move input leaves attach mode when BreakOnMove is set. The amount is ignored.
    if (Settings.BreakOnMove) {
      _cam.FreeFlight();
    }
  }
  
  public void AddStrafe(float amount) {
    if (Settings.BreakOnMove) {
      _cam.FreeFlight();
    }
  }
  
  public void AddHeight(float amount) {
    if (Settings.BreakOnMove) {
      _cam.FreeFlight();
    }
  }
  
  public void AddRotation(float amount) {
    AddDesiredRotation(amount, 0);
  }
  public void AddTilt(float amount) {
    AddDesiredRotation(0, amount);
  }
  
  public void AddZoom(float amount) {
    // Not allowed currently
  }
  
  private void AddDesiredRotation(float rot, float tilt) {
    // This also turns the camera's shared DesiredRotation, which FlightHandler starts from.
    Vector3 rotations = _cam.DesiredRotation.eulerAngles;
    rotations.y += rot;
    rotations.x += tilt;
    _cam.DesiredRotation = Quaternion.Euler(rotations.x, rotations.y, rotations.z);
    
    _desiredRotation += rot;
    _desiredTilt += tilt;
  }
}
