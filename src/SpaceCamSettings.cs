/*
 * Serializable groups of tuning values that the camera handlers read, each group holding one
 * mode's limits, dampening speeds, collision radius and break-on-input flags. Fields keep their
 * initializer values unless the serialized data or a caller overrides them.
 */
using UnityEngine;

/// <summary>
/// Attach settings.
/// </summary>
[System.Serializable]
public class AttachSettings
{
	public bool BreakOnMove;
	public float RotationDampening = 5f;
	public bool KeepRelative = true;
	
	public float MinRotation = -180f;
	public float MaxRotation = 180f;
	public float MinTilt = -85f;
	public float MaxTilt = 85f;
}

/// <summary>
/// Flight settings.
/// </summary>
[System.Serializable]
public class FlightSettings
{
	/// <summary>
	/// Physics queries use the inverse of this mask, so the layers selected here are ignored.
	/// </summary>
	public LayerMask IgnoreLayers;
	public bool ShakeOnCollisions;
	public bool LimitPosition;
	
	public bool ConstrainToXZPlane = true;
	public bool CheckCollisions = true;
	
	public float CameraRadius = 2f;
	
	public float MinTilt = -85f;
	public float MaxTilt = 85f;
	
	public float MinRotation = -180f;
	public float MaxRotation = 180f;
	
	public Vector3 MinPosition = new Vector3(-1000f, -1000f, -1000f);
	public Vector3 MaxPosition = new Vector3(1000f, 1000f, 1000f);
	
	/// <summary>
	/// Dampening values act as per-second lerp speeds, so each one is multiplied by the frame time.
	/// </summary>
	public float MoveDampening = 5f;
	public float RotationDampening = 5f;
	public float TiltDampening = 5f;
	public float ZoomDampening = 5f;
}

/// <summary>
/// Key input settings.
/// </summary>
[System.Serializable]
public class KeyInputSettings
{
	public string MoveUpDownAxis;
	public string ForwardAxis = "Horizontal";
	public string StrafeAxis = "Vertical";
	
	public KeyCode MoveUpKey = KeyCode.E;
	public KeyCode MoveDownKey = KeyCode.Q;
	
	public KeyCode[] RotateModifierKeys = { KeyCode.LeftShift, KeyCode.RightShift };
	public KeyCode[] FastMoveModifierKeys = { KeyCode.LeftControl, KeyCode.RightControl };
}

/// <summary>
/// Orbit settings.
/// </summary>
[System.Serializable]
public class OrbitSettings
{
	/// <summary>
	/// When this is set, forward, strafe and height input leaves the orbit for free flight instead
	/// of zooming, rotating or tilting.
	/// </summary>
	public bool BreakOnMove;
	public LayerMask IgnoreLayers;
	public bool ShakeOnCollisions;
	
	public float RotationDampening = 5f;
	public float TiltDampening = 5f;
	public float ZoomDampening = 5f;
	
	/// <summary>
	/// The desired distance is clamped into this range each frame. setMinDistance and
	/// setMaxDistance overwrite these values at runtime.
	/// </summary>
	public float MinDistance = 5f;
	public float MaxDistance = 100f;
	
	public float MinRotation = -180f;
	public float MaxRotation = 180f;
	
	/// <summary>
	/// OrbitHandler also clamps tilt to ±89 before applying this range, so values beyond that have
	/// no effect.
	/// </summary>
	public float MinTilt = -85f;
	public float MaxTilt = 85f;
	
	public bool KeepTargetInSight = true;
	public bool CheckCollisions = true;
	
	/// <summary>
	/// This is the sphere radius used for the overlap tests and the sight sphere cast.
	/// </summary>
	public float CameraRadius = 2f;
}

/// <summary>
/// The pan out settings.
/// </summary>
[System.Serializable]
public class PanOutSettings
{
	public bool FixedTime = true;
	
	public float FixedTimeMoveSeconds = 3f;
	public float FixedTimeRotateSeconds = 3f;
	
	public float UnitsPerSecond = 60f;
	public float DegreesPerSecond = 180f;
	
	// margin around the edge of the screen that must be on screen, in pixels
	// for example: 16px
	public int MarginPixels = 16;
}

/// <summary>
/// Position defaults.
/// </summary>
[System.Serializable]
public class PositionDefaults
{
	public bool FixedTime;
	public Vector3 Offset = new Vector3(0f, 10f, -10f);
	public float FixedTimeSeconds = 1f;
	public float MoveSpeed = 40f;
}

/// <summary>
/// The shake settings.
/// </summary>
[System.Serializable]
public class ShakeSettings
{
	public int Count = 20;
	public float Interval = 0.05f;
	public float PositionStrength = 1f;
	public float PositionFalloff = 0.75f;
	public float RotationStrength = 3f;
	public float RotationFalloff = 0.75f;

	/// <summary>
	/// The parameterless constructor keeps the field initializers as defaults.
	/// </summary>
	public ShakeSettings() {}

	/// <summary>
	/// Every one of the six fields is overwritten by the matching argument.
	/// </summary>
	public ShakeSettings(int count, float interval, float positionStrength, float positionFalloff, float rotationStrength, float rotationFalloff){
		Count = count;
		Interval = interval;
		PositionStrength = positionStrength;
		PositionFalloff = positionFalloff;
		RotationStrength = rotationStrength;
		RotationFalloff = rotationFalloff;
	}
}

/// <summary>
/// Track settings.
/// </summary>
[System.Serializable]
public class TrackSettings
{
	public bool BreakOnMove = true;
	public bool BreakOnRotate = true;
	public bool BreakOnZoom;
	public bool AllowZoom = true;
	
	public LayerMask IgnoreLayers;
	public bool ShakeOnCollisions;
	
	/// <summary>
	/// A zoom amount of 1 moves the tracking camera 10 units with this default.
	/// </summary>
	public float ZoomSpeedMult = 10f;
	/// <summary>
	/// The tracking distance never drops below this value when zooming in.
	/// </summary>
	public float MinZoom = 10f;

	public bool CheckCollisions = true;
	
	public float CameraRadius = 2f;
	
	/// <summary>
	/// TrackHandler uses this value as its position-easing speed, not for rotation.
	/// </summary>
	public float RotationDampening = 5f;
}

/// <summary>
/// The transition settings.
/// </summary>
[System.Serializable]
public class TransitionSettings
{
	public bool BreakOnMove;
	public bool BreakOnRotate;
	public bool BreakOnZoom;
	public TransitionBreakMode BreakMode;
	
	public bool ShakeOnCollisions;
	public LayerMask IgnoreLayers;
	
	/// <summary>
	/// On a FastComplete break, this value replaces both the move duration and the rotation
	/// duration.
	/// </summary>
	public float ScriptBreakSeconds = 0.5f;
	
	public float CameraRadius = 2f;
}
