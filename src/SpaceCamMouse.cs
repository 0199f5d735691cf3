/*
 * Turns mouse position, mouse axes and buttons into SpaceCam movement each frame. Start finds the
 * camera and, by object name, optional Core and AACore components. Update pans when the cursor is
 * within 10 pixels of a screen edge, and applies mouse-look while looking is forced, the look key
 * is held, or both forward buttons are held. It toggles cursor lock and visibility to match. The
 * scroll wheel feeds zoom in the locked camera states and height otherwise.
 */
using UnityEngine;

/// <summary>
/// Provides mouse input to the SpaceCam camera so it can mouse rotate around, zoom, 
/// and possibly yaw. 
/// </summary>
[AddComponentMenu("Camera/SpaceCam Mouse Input")]
public class SpaceCamMouse : MonoBehaviour
{
    /// <summary>
    /// Shared down-scaling factor applied to every mouse-driven amount.
    /// </summary>
    private const float ConstMult = 0.1f;

    public bool LockCursorOnMouseLook;
    public bool HideCursorOnMouseLook = true;

    public string HorizontalAxis = "Mouse X";
    public string VerticalAxis = "Mouse Y";
    public string ZoomAxis = "Mouse ScrollWheel";

    public KeyCode MouseLookKey = KeyCode.Mouse2;
    public bool ForceMouseLook;

    public bool AllowForwardMove = true;
    public KeyCode ForwardKey1 = KeyCode.Mouse0;
    public KeyCode ForwardKey2 = KeyCode.Mouse1;

    public float ForwardMoveSpeed = 30F;

    public float RotationSpeed = 20F;
    public float TiltSpeed = 20F;
    public float ZoomSpeed = 100F;

    public bool InvertTilt;
    public bool InvertZoom;

    private SpaceCam _cam;
    private Core core;
    private AACore aacore;

    public void Start()
    {
        _cam = transform.GetComponent<SpaceCam>();
        
        // If either object is absent, the reference stays null, and the zoom check in Update falls
        // through to height.
        var coreObject = GameObject.Find("_CoreScripts");
        if (coreObject != null)
            core = coreObject.GetComponent<Core>();
        var aacoreObject = GameObject.Find("_AACore");
        if (aacoreObject != null)
            aacore = aacoreObject.GetComponent<AACore>();
    }

    public void Update()
    {
        if(_cam == null)
        {
            _cam = transform.GetComponent<SpaceCam>();
            
            if(_cam == null)
                return;
        }
        if (!_cam.updateEnabled) return;

        // Edge panning is not multiplied by delta time, so it moves a fixed amount per frame. With
        // ForwardMoveSpeed 30, a strafe step is 30 × 0.1 × 7.5 × 0.1 = 2.25 and a forward step is
        // 30 × 0.1 × 1.1 = 3.3. In a corner, both checks fire.
        if (Input.mousePosition.x > Screen.width - 10)
            _cam.AddStrafe(1 * ForwardMoveSpeed * ConstMult *  7.5f * ConstMult);
        
        if (Input.mousePosition.x < 10)
            _cam.AddStrafe(-1 * ForwardMoveSpeed * ConstMult * 7.5f * ConstMult);
        
        if (Input.mousePosition.y > Screen.height - 10)
            _cam.AddForward(1 * ForwardMoveSpeed * ConstMult * 1.1f);
        
        if (Input.mousePosition.y < 10)
            _cam.AddForward(-1 * ForwardMoveSpeed * ConstMult * 1.1f);

        if (ForceMouseLook || Input.GetKey(MouseLookKey) || IsForwardMove())
        {
            // Cursor state is set every frame while looking and reset in the else branch, but only
            // for the options that are enabled.
            if (LockCursorOnMouseLook)
            {
                Screen.lockCursor = true;
            }

            if (HideCursorOnMouseLook)
            {
                Screen.showCursor = false;
            }

            var horiz = Input.GetAxis(HorizontalAxis) * RotationSpeed * ConstMult;
            _cam.AddRotation(horiz);

            // When not inverted, the vertical axis is negated. For example, axis 1 with TiltSpeed
            // 20 gives a tilt of −2.
            var vert = Input.GetAxis(VerticalAxis) * TiltSpeed * (InvertTilt ? 1 : -1) * ConstMult;
            _cam.AddTilt(vert);

            // Unlike edge panning, forward movement from the mouse buttons is scaled by internal
            // delta time.
            if (IsForwardMove())
                _cam.AddForward(ForwardMoveSpeed * _cam.GetInternalDeltaTime());
        }
        else
        {
            if (LockCursorOnMouseLook)
            {
                Screen.lockCursor = false;
            }
            
            if (HideCursorOnMouseLook)
            {
                Screen.showCursor = true;
            }
        }

        // Uses the raw scroll value. For example, 0.1 × ZoomSpeed 100 × 0.1 gives 1, negated when
        // InvertZoom is set.
        var zoom =  Input.GetAxisRaw(ZoomAxis) * ZoomSpeed * (InvertZoom ? -1 : 1) * ConstMult;

        // Zoom is used when AACore is in either astrometrics-locked state or Core reports the
        // camera locked. In every other case, including missing components, the scroll changes
        // height.
        if ((aacore && aacore.cameraState == AACore.CameraState.AstrometricsLockedPlanet) || (aacore && aacore.cameraState == AACore.CameraState.AstrometricsLockedShip) || (core && core.camerawork.isCamLocked))
        {
            _cam.AddZoom(zoom);
        }
        else
        {
            _cam.AddHeight(zoom);
        }
    }

    private bool IsForwardMove()
    {
        if (!AllowForwardMove)
            return false;

        // Both buttons must be held together; one alone does nothing.
        return Input.GetKey(ForwardKey1) && Input.GetKey(ForwardKey2);
    }
}
