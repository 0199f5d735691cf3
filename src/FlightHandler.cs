using UnityEngine;

public class FlightHandler : MonoBehaviour, ICamHandler {
  public FlightSettings Settings;
  
  private SpaceCam _cam;
  
  public void Start() {
    _cam = GetComponent<SpaceCam>();
  }
  
  public void UpdateCamera(float deltaTime) {
    // Clamping first keeps the smoothed position from heading outside the bounds.
    ClampDesiredValues();
    
    float dt = Mathf.Lerp(0f, 1f, deltaTime * Settings.MoveDampening);
    _cam.CurrentPosition = Vector3.Lerp(_cam.CurrentPosition, _cam.DesiredPosition, dt);
    
    dt = Mathf.Lerp(0f, 1f, deltaTime * Settings.RotationDampening);
    _cam.CurrentRotation = Quaternion.Slerp(_cam.CurrentRotation, _cam.DesiredRotation, dt);
    
    // Collision
    Vector3 collisionMove;
    // This runs after smoothing. The clear spot becomes the new goal, so the next frames ease
    // toward it.
    if (Settings.CheckCollisions && SpaceCamUtils.MoveToClear(
			_cam.CurrentPosition, Settings.CameraRadius, Settings.IgnoreLayers,
			out collisionMove)) {
      // MoveToClear returns a clear location directly, so simply update
      // the desired position so we keep moving that way
      _cam.DesiredPosition = collisionMove;

      if (Settings.ShakeOnCollisions) {
        _cam.Shake();
      }
    }
  }
  
  private void ClampDesiredValues() {
    // Make sure desired position is within a specified bounding box
    if (Settings.LimitPosition) {
      Vector3 pos = _cam.DesiredPosition;
      pos.x = Mathf.Clamp(pos.x, Settings.MinPosition.x, Settings.MaxPosition.x);
      pos.y = Mathf.Clamp(pos.y, Settings.MinPosition.y, Settings.MaxPosition.y);
      pos.z = Mathf.Clamp(pos.z, Settings.MinPosition.z, Settings.MaxPosition.z);
      _cam.DesiredPosition = pos;
    }
    
    // Prevent desired rotation from getting too far off
    Vector3 rot = _cam.DesiredRotation.eulerAngles;
    // Only tilt and turn are limited, and roll (z) passes through.
    rot.x = Mathf.Clamp(SpaceCamUtils.WrapAngle(rot.x), Settings.MinTilt, Settings.MaxTilt);
    rot.y = Mathf.Clamp(SpaceCamUtils.WrapAngle(rot.y), Settings.MinRotation, Settings.MaxRotation);
    _cam.DesiredRotation = Quaternion.Euler(rot);
  }
  
  public void ActivateHandler() {
    _cam.ClearTarget();
    _cam.ClearAttachTo();
  }
  
  public void DeactivateHandler() {
    // Nothing to do here
  }
  
  public void AddForward(float amount) {
    Quaternion lookRotation = _cam.DesiredRotation;
    
    if (Settings.ConstrainToXZPlane) {
      // Set x component of rotation (tilt with respect to horizontal plane)
      // to zero so movement stays on the XZ plane
      Vector3 euler = _cam.DesiredRotation.eulerAngles;
      // Zeroing tilt keeps forward moves horizontal. Turn and roll still apply.
      euler.x = 0f;
      lookRotation = Quaternion.Euler(euler);
    }

    _cam.DesiredPosition += lookRotation * new Vector3(0, 0, amount);
  }
  
  public void AddStrafe(float amount) {
    _cam.DesiredPosition += _cam.DesiredRotation * new Vector3(amount, 0, 0);
  }
  
  public void AddHeight(float amount) {
    // Height moves along world y, whatever the camera faces.
    _cam.DesiredPosition += new Vector3(0, amount, 0);
  }
  
  public void AddRotation(float amount) {
    AddDesiredRotation(amount, 0);
  }
  public void AddTilt(float amount) {
    AddDesiredRotation(0, amount);
  }
  
  public void AddZoom(float amount) {
    // Zoom follows the full look direction, tilt included, even when ConstrainToXZPlane is set.
    _cam.DesiredPosition += _cam.DesiredRotation * (Vector3.forward * amount);
  }

  private void AddDesiredRotation(float rot, float tilt) {
    Vector3 rotations = _cam.DesiredRotation.eulerAngles;
    rotations.y += rot;
    rotations.x += tilt;
    _cam.DesiredRotation = Quaternion.Euler(rotations.x, rotations.y, rotations.z);
  }
}
