using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (AttachHandler))]
[RequireComponent(typeof (TrackHandler))]
[RequireComponent(typeof (TransitionHandler))]
[RequireComponent(typeof (FlightHandler))]
[RequireComponent(typeof (OrbitHandler))]
[AddComponentMenu("Camera/SpaceCam")]
public class SpaceCam : MonoBehaviour
{
    public bool detachFromCore;
    public bool updateEnabled = true;
    public bool TrackTimeInternal;
    private float _lastTime;

    public PanOutSettings PanOutSettings;

    private SpaceCamMode _mode;

    private Core core;
    private AACore aacore;

    [HideInInspector]
    public SpaceCamMode Mode {
        get { return _mode; }
        set {
            Handler.DeactivateHandler();
            _mode = value;
            DesiredPosition = CurrentPosition;
            DesiredRotation = CurrentRotation;
            Handler.ActivateHandler();
        }
    }

    [HideInInspector]
    public Vector3 CurrentPosition {
        get { return camera.transform.position; }
        set { camera.transform.position = value; }
    }

    [HideInInspector]
    public Quaternion CurrentRotation {
        get { return camera.transform.rotation; }
        set { camera.transform.rotation = value; }
    }

    [HideInInspector]
    public GameObject Target { get; private set; }

    [HideInInspector]
    public Vector3 TargetOffset { get; private set; }

    [HideInInspector]
    public bool TargetOffsetIsRelative { get; private set; }

    [HideInInspector]
    public Vector3 TargetPosition
    {
        get { return Target == null ? Vector3.zero : OffsetPosition(Target.transform, TargetOffset, TargetOffsetIsRelative); }
    }

    [HideInInspector]
    public GameObject AttachTo { get; private set; }

    [HideInInspector]
    public Vector3 AttachOffset { get; private set; }

    [HideInInspector]
    public bool AttachOffsetIsRelative { get; private set; }

    [HideInInspector]
    public Vector3 AttachToPosition
    {
        get { return AttachTo == null ? Vector3.zero : OffsetPosition(AttachTo.transform, AttachOffset, AttachOffsetIsRelative); }
    }

    [HideInInspector]
    public Vector3 DesiredPosition;

    [HideInInspector]
    public Quaternion DesiredRotation;

    private Vector3 _move;

    /// <summary>
    /// Resolves the handler for the current mode on every access. An unknown mode logs an error and
    /// returns null, so any call on the result then throws.
    /// </summary>
    private ICamHandler Handler
    {
        get
        {
            switch (_mode)
            {
                case SpaceCamMode.Attach:
                    return GetComponent<AttachHandler>();
                case SpaceCamMode.Flight:
                    return GetComponent<FlightHandler>();
                case SpaceCamMode.Orbit:
                    return GetComponent<OrbitHandler>();
                case SpaceCamMode.Track:
                    return GetComponent<TrackHandler>();
                case SpaceCamMode.Transition:
                    return GetComponent<TransitionHandler>();
                default:
                    Debug.LogError("Missing Camera Handler Component for mode: " + _mode);
                    return null;
            }
        }
    }

    public void Start()
    {
        DesiredPosition = CurrentPosition;
        DesiredRotation = CurrentRotation;

        _shaker = transform.GetComponent<SpaceCamShake>();

        // Only one of core and aacore is looked up. Find returns null when the named object is
        // absent, so the chosen object must exist in the scene.
        if (!detachFromCore) {
            core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        } else {
            aacore = GameObject.Find("_AACore").GetComponent<AACore>();
        }

        _lastTime = Time.realtimeSinceStartup;
    }

    // LateUpdate has to be used for SpaceCam since otherwise
    // some keyboard events (similar to this) cause cameras to glitch out.
    public void LateUpdate()
    {
        float dt = GetInternalDeltaTime();

        Handler.UpdateCamera(dt);

        if (_shaker != null)
            _shaker.AddShake(camera);

        // _lastTime must be stamped after the handler update so the next frame's internal delta
        // covers exactly one LateUpdate interval.
        _lastTime = Time.realtimeSinceStartup;

        // The planet camera copies this camera's final rotation, including shake, so it stays
        // aligned each frame.
        if (core) {
            core.camerawork.planetCam.transform.rotation = transform.rotation;
        }

    }

    /// <summary>
    /// With TrackTimeInternal, time is measured in real seconds since the last LateUpdate, so the
    /// camera keeps moving while Time.timeScale is zero or slowed. Otherwise it is the scaled frame
    /// time.
    /// </summary>
    public float GetInternalDeltaTime()
    {
        float dt = Time.deltaTime;
        if (TrackTimeInternal) dt = Time.realtimeSinceStartup - _lastTime;
        return dt;
    }

    /// <summary>
    /// Begin a transitional movement to move from current 
    /// position/rotation to new position/rotation. 
    /// Used by all other move commands.
    /// </summary>
    private void BeginTransition(Vector3 position, float positionTime, Quaternion rotation, float rotationTime, GameObject endTarget, GameObject endAttachTo, SpaceCamMode endMode)
    {
        // Switching to Transition first ensures the transition handler is active before Begin is
        // called. If it cannot be obtained, the camera jumps straight to the end mode with no
        // interpolation.
        Mode = SpaceCamMode.Transition;

        var handler = Handler as TransitionHandler;
        if (handler == null)
        {
            Mode = endMode;
            // position/rotation transition can't be performed so just switch directly to target mode
            return;
        }

        handler.Begin(position, positionTime, rotation, rotationTime, endTarget, endAttachTo, endMode);
    }

    /// <summary>
    /// Sets the target but does not move the camera.
    /// </summary>
    public void SetTarget(GameObject target, Vector3 offset, bool relative) {
        Target = target;
        TargetOffset = offset;
        TargetOffsetIsRelative = relative;
    }

    /// <summary>
    /// Clears the target gameobject they camera is looking at.
    /// </summary>
    public void ClearTarget() {
        Target = null;
    }

    /// <summary>
    /// Sets the attached target gameobject.
    /// </summary>
    public void SetAttachTo(GameObject attachTo, Vector3 offset, bool relative) {
        AttachTo = attachTo;
        AttachOffset = offset;
        AttachOffsetIsRelative = relative;
    }

    /// <summary>
    /// Clears the gameobject the camera is attached to.
    /// </summary>
    public void ClearAttachTo()
    {
        AttachTo = null;
    }

    private SpaceCamShake _shaker;
    private GameObject _fauxTarget;

    public void Shake() {
        if (_shaker != null && !_shaker.IsShaking)
        {
            _shaker.Shake();
        }
    }

    public void Shake(ShakeSettings settings) {
        if (_shaker != null && !_shaker.IsShaking)
        {
            _shaker.Shake(settings);
        }
    }

    // Move from the current position and rotation to the new position and rotation.
    public void MoveTo(Vector3 position, Quaternion rotation, float positionTime, float rotationTime)
    {
        ClearTarget();
        ClearAttachTo();

        BeginTransition(position, positionTime, rotation, rotationTime, null, null, SpaceCamMode.Flight);
    }

    public void MoveToAndLookAt(Vector3 position, Vector3 lookAt, float positionTime, float rotationTime)
    {
        // LookRotation needs lookAt to differ from position. Equal points give a zero direction
        // and no meaningful rotation.
        var rotation = Quaternion.LookRotation(lookAt - position, Vector3.up);
        ClearTarget();
        ClearAttachTo();
        BeginTransition(position, positionTime, rotation, rotationTime, null, null, SpaceCamMode.Flight);
    }

    public void MoveTo(Transform trans, float positionTime, float rotationTime)
    {
        MoveTo(trans.position, trans.rotation, positionTime, rotationTime);
    }

    public void FreeFlight()
    {
        if (core) {
            core.ux.displayHUDText("[00FF00][CAMERA] [-]Freecam - No Selection");
            core.camerawork.isCamLocked = false;
        }
        Mode = SpaceCamMode.Flight;
    }

    /// <summary>
    /// Moves to a position that's offset from the target gameobject, keeping 
    /// the target gameobject in view as the camera moves.
    /// </summary>
    public void FlyToPosition(GameObject target, Vector3 offset, bool relative, float positionTime, float rotationTime)
    {
        SetTarget(target, Vector3.zero, false);
        SetAttachTo(target, offset, relative);

        var position = OffsetPosition(target.transform, offset, relative);
        var rotation = Quaternion.LookRotation(target.transform.position - position);

        BeginTransition(position, positionTime, rotation, rotationTime, null, null, SpaceCamMode.Flight);
    }

    /// <summary>
    /// Moves the camera to the default orbit distance from the specified target, looking at the target.
    /// Calculates fixed time based on the specified distance from the target.
    /// </summary>
    public void FlyToOrbit(GameObject target, float distance)
    {
        var orbit = GetComponent<OrbitHandler>();
        if (orbit == null)
        {
            Debug.LogWarning("Could not find OrbitHandler component.");
            return;
        }

        // FixedTimeSeconds is the default. When FixedTime is off, both times come from the
        // distance and angle to the default orbit pose at MoveSpeed.
        var positionTime = orbit.Defaults.FixedTimeSeconds;
        var rotationTime = positionTime;

        if (!orbit.Defaults.FixedTime)
        {
            var newPosition = OffsetPosition(target.transform, orbit.Defaults.Offset, false);
            var rotation = Quaternion.LookRotation(target.transform.position - newPosition);
            positionTime = SpaceCamUtils.MoveTimeBySpeed(camera.transform.position, newPosition, orbit.Defaults.MoveSpeed);
            rotationTime = SpaceCamUtils.RotationTimeBySpeed(camera.transform.rotation, rotation, orbit.Defaults.MoveSpeed);
        }

        // The actual orbit offset comes from the current camera position at the requested
        // distance, not from Defaults.Offset, so the approach keeps its direction.
        var offset = SpaceCamUtils.CalcFlyToOffset(camera.transform.position, target.transform.position, distance);

        Orbit(target, offset, false, positionTime, rotationTime);
    }

    /// <summary>
    /// Moves the camera to the default orbit distance from the specified target, looking at the target.
    /// Uses the specified time for the whole maneuver.
    /// Note: Do not use this if the maneuver distance is large.
    /// </summary>
    public void FlyToOrbit(GameObject target, float distance, float positionTime, float rotationTime)
    {
        var orbit = GetComponent<OrbitHandler>();
        if (orbit == null)
        {
            Debug.LogWarning("Could not find OrbitHandler component.");
            return;
        }
        
        var offset = SpaceCamUtils.CalcFlyToOffset(camera.transform.position, target.transform.position, distance);

        Orbit(target, offset, false, positionTime, rotationTime);
    }

    public void Orbit(GameObject target)
    {
        var orbit = GetComponent<OrbitHandler>();
        if (orbit == null)
        {
            Debug.LogWarning("Could not find OrbitHandler component.");
            return;
        }

        var positionTime = orbit.Defaults.FixedTimeSeconds;
        var rotationTime = positionTime;

        if (!orbit.Defaults.FixedTime)
        {
            var newPosition = OffsetPosition(target.transform, orbit.Defaults.Offset, false);
            var rotation = Quaternion.LookRotation(target.transform.position - newPosition);
            positionTime = SpaceCamUtils.MoveTimeBySpeed(camera.transform.position, newPosition, orbit.Defaults.MoveSpeed);
            rotationTime = SpaceCamUtils.RotationTimeBySpeed(camera.transform.rotation, rotation, orbit.Defaults.MoveSpeed);
        }

        Orbit(target, orbit.Defaults.Offset, false, positionTime, rotationTime);
    }

    /// <summary>
    /// Moves to a position that's offset from the target gameobject, keeping 
    /// the target gameobject in view as the camera moves. Once the camera 
    /// reaches that position, it will orbit around the target gameobject by 
    /// tracking a fixed offset from the target's distance and keep it in view.
    /// </summary>
    public void Orbit(GameObject target, Vector3 offset, bool relative, float positionTime, float rotationTime)
    {
        // A zero offset would put the camera on the target, leaving LookRotation with a zero
        // direction. It is replaced by (1,1,1).
        if (offset == Vector3.zero) offset = Vector3.one;

        SetTarget(target, Vector3.zero, false);
        SetAttachTo(target, offset, relative);

        var position = OffsetPosition(target.transform, offset, relative);
        var rotation = Quaternion.LookRotation(target.transform.position - position);      

        BeginTransition(position, positionTime, rotation, rotationTime, target, target, SpaceCamMode.Orbit);
    }

    /// <summary>
    /// Moves to a position that's offset from the target gameobject, and then
    /// attaches and remains at that offset to the target gameobject. The camera 
    /// will remain at that distance and continue to stay at the same offset
    /// from the target gameobjects original position.
    /// </summary>
    public void Attach(GameObject attachTo)
    {
        var attach = GetComponent<AttachHandler>();
        if (attach == null)
        {
            Debug.LogWarning("Could not find AttachHandler component.");
            return;
        }

        var positionTime = attach.Defaults.FixedTimeSeconds;
        var rotationTime = positionTime;

        if (!attach.Defaults.FixedTime)
        {
            var newPosition = OffsetPosition(attachTo.transform, attach.Defaults.Offset, attach.Settings.KeepRelative);
            var rotation = Quaternion.LookRotation(newPosition - attachTo.transform.position);
            positionTime = SpaceCamUtils.MoveTimeBySpeed(camera.transform.position, newPosition, attach.Defaults.MoveSpeed);
            rotationTime = SpaceCamUtils.RotationTimeBySpeed(camera.transform.rotation, rotation, attach.Defaults.MoveSpeed);
        }
        
        Attach(attachTo, attach.Defaults.Offset, attach.Settings.KeepRelative, positionTime, rotationTime);
    }

    /// <summary>
    /// Moves to a position that's offset from the target gameobject, and then
    /// attaches and remains at that offset to the target gameobject. The camera 
    /// will remain at that distance and continue to stay at the same offset
    /// from the target gameobjects original position.
    /// </summary>
    public void Attach(GameObject attachTo, Vector3 offset, bool relative, float positionTime, float rotationTime)
    {
        SetTarget(attachTo, Vector3.zero, false);
        SetAttachTo(attachTo, offset, relative);

        var position = OffsetPosition(attachTo.transform, offset, relative);
        // The view direction is the attach offset itself, in world space, so the camera faces away
        // from the object along the offset. A zero offset gives no valid direction.
        var rotation = Quaternion.LookRotation(AttachToPosition - attachTo.transform.position);
        
        BeginTransition(position, positionTime, rotation, rotationTime, null, attachTo, SpaceCamMode.Attach);
    }

    /// <summary>
    /// Rotates the camera towards the target gameobject to track it, while the camera remains
    /// where it currently is and is not moved to a new location.
    /// </summary>
    public void Track(GameObject target)
    {
        var rotation = Quaternion.LookRotation(target.transform.position - CurrentPosition, Vector3.up);
        // Rotation time is based on 180 degrees per second. For example, a 90 degree turn takes
        // 0.5 s if RotationTimeBySpeed divides angle by speed.
        var rotationTime = SpaceCamUtils.RotationTimeBySpeed(CurrentRotation, rotation, 180);
        
        Track(target, Vector3.zero, false, rotationTime);
    }

    public void Track(GameObject target, Vector3 offset, bool relative, float rotationTime)
    {
        SetTarget(target, offset, relative);
        ClearAttachTo();

        // Position time is zero and the rotation is a placeholder, so only the end mode and target
        // drive the camera after the transition.
        BeginTransition(CurrentPosition, 0, Quaternion.identity, rotationTime, target, null, SpaceCamMode.Track);
    }

    /// <summary>
    /// From the specified position, moves back until all specified gameobjects are in view by checking that they do not
    /// exceed the bounds of the current camera position, rotation, and perspective.
    /// </summary>
    public void PanOutFromPoint(IEnumerable<GameObject> targets, Vector3 fromPosition)
    {
        // An empty or null target set returns early so FindBounds never sees zero objects.
        if (targets == null || !targets.Any())
            return;

        Quaternion rotation;
        Vector3 position, lookAt;
        // FindCameraPositionForTargets moves the real camera temporarily and restores it before
        // returning, so Current* is unchanged afterwards.
        FindCameraPositionForTargets(targets, fromPosition, true, true, PanOutSettings.MarginPixels, out position, out rotation, out lookAt);
        
        var moveTime = PanOutSettings.FixedTimeMoveSeconds;
        var rotateTime = PanOutSettings.FixedTimeRotateSeconds;

        if (!PanOutSettings.FixedTime)
        {
            moveTime = SpaceCamUtils.MoveTimeBySpeed(CurrentPosition, position, PanOutSettings.UnitsPerSecond);
            rotateTime = SpaceCamUtils.RotationTimeBySpeed(CurrentRotation, rotation, PanOutSettings.DegreesPerSecond);
        }

        // create a temporary guy to look at, so we don't waste time on the camera transition
        if (_fauxTarget == null)
        {
            _fauxTarget = new GameObject("FauxCameraTarget");
            _fauxTarget.transform.position = lookAt;
        }

        ClearTarget();
        ClearAttachTo();

        BeginTransition(position, moveTime, rotation, rotateTime, null, null, SpaceCamMode.Flight);

        // We have to override this again because we changed the camera for
        // our internal calculations, so the transition needs to start from the original point
        DesiredPosition = position;
        DesiredRotation = rotation;
    }

    /// <summary>
    /// Moves forward or backward. 
    /// </summary>
    public void AddForward(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddForward(amount);
    }

    /// <summary>
    /// Moves right or left.
    /// </summary>
    public void AddStrafe(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddStrafe(amount);
    }

    /// <summary>
    /// Moves upward or downward.
    /// </summary>
    public void AddHeight(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddHeight(amount);
    }

    /// <summary>
    /// Rotates right or left, but not up or down.
    /// </summary>
    public void AddRotation(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddRotation(amount);
    }

    /// <summary>
    /// Rotates up or down, but not right or left.
    /// </summary>
    public void AddTilt(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddTilt(amount);
    }

    /// <summary>
    /// Decreases or increases the field of view by zooming in or out. Does not adjust position.
    /// </summary>
    public void AddZoom(float amount)
    {
        if (!SpaceCamUtils.HasValue(amount))
            return;

        Handler.AddZoom(amount);
    }

    /// <summary>
    /// Gets an offset position for the specified transform.
    /// </summary>
    private Vector3 OffsetPosition(Transform t, Vector3 offset, bool relative)
    {
        // When relative, the offset is in the object's local axes and rotates with it. Otherwise
        // it is a world-space offset.
        if (relative)
            offset = t.rotation * offset;

        return t.position + offset;
    }

    /// <summary>
    /// Calculates a new position by finding the offsetmost targetdistance to the target. This is done by tracking the 
    /// X,Y,Z of the furthest and closest gameobject, expanding the grouping, and then keeping a distance based on the current screen resolution. 
    /// May have accuracy issues if objects are out of view of the camera.
    /// </summary>
    private void FindCameraPositionForTargets(IEnumerable<GameObject> targets, Vector3 fromPosition, bool allowZoomOut, bool allowZoomIn, float margin, out Vector3 endPosition, out Quaternion endRotation, out Vector3 endLookAt)
    {
        // the rules are, we temporarily set the camera to this new position and rotation and *make sure*
        // that all the objects will fit by zooming in or out
        // we allow 'outward' zoom beyond what's necessary to ensure that all the objects are always visible
        var bounds = SpaceCamUtils.FindBounds(targets);
        
        // temporarily update the current camera position and rotation
        var oldCameraPosition = CurrentPosition;
        var oldCameraRotation = CurrentRotation;       
        // The camera must actually be posed so screen-space measurements (GuiRectOf,
        // ScreenPointToRay) reflect the candidate viewpoint.
        CurrentPosition = fromPosition;
        CurrentRotation = Quaternion.LookRotation(bounds.center - camera.transform.position, Vector3.up);

        // This may move the camera in or out along its view until all targets fit within the
        // margin. The end position is read from CurrentPosition afterwards.
        SpaceCamUtils.EnsureAllTargetsVisible(this, targets, allowZoomOut, allowZoomIn, margin);

        // create a rectangle of the change
        // we want to find the center of that rectangle, and rotate the camera to that position
        var rect = SpaceCamUtils.GuiRectOf(camera, targets);
        var center = rect.center;

        // cast a ray to the new spot, then position us at the point of resolution
        // this resolves to the correct location
        var ray = camera.ScreenPointToRay(center);
        // Re-aiming through the centre of the targets' screen rectangle centres the group in view,
        // which the bounds centre alone does not do under perspective.
        CurrentRotation = Quaternion.LookRotation(ray.direction, Vector3.up);

        endPosition = CurrentPosition;
        endRotation = camera.transform.rotation;
        // The look-at point lies along the new ray at the camera's distance to the bounds centre.
        // For example, with a distance of 100 it sits 100 units along the ray.
        endLookAt = endPosition + (bounds.center - endPosition).magnitude*ray.direction;

        CurrentPosition = oldCameraPosition;
        CurrentRotation = oldCameraRotation;
    }

    public void OrientUp()
    {
        // Keeps the forward direction but removes roll by rebuilding the rotation around world up.
        // Looking straight up or down leaves up undefined.
        DesiredRotation = Quaternion.LookRotation(CurrentRotation * Vector3.forward, Vector3.up);
        CurrentRotation = DesiredRotation;
    }
}
