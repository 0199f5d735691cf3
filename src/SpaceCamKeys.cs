/*
 * Turns keyboard axes and modifier keys into movement calls on the SpaceCam attached to the same
 * object, once per frame. Update finds the camera when it is missing and stops while the camera's
 * updateEnabled flag is off. It scales input by the camera's internal delta time, then either
 * rotates and tilts (rotate modifier held) or moves and strafes. Height comes from an axis when
 * one is named, otherwise from the up and down keys.
 */
using System.Linq;

using UnityEngine;

/// <summary>
/// Provides keyboard input to the SpaceCam camera so it can be moved around,
/// rotated, zoomed in, etc.
/// </summary>
[AddComponentMenu("Camera/SpaceCam Keyboard Input")]
public class SpaceCamKeys : MonoBehaviour
{
    public KeyInputSettings KeyInputSettings;

    public float RotationSpeed = 100F;
    public float TiltSpeed = 100F;
    public float MoveSpeed = 30F;
    public float StrafeSpeed = 30F;
    public float HeightSpeed = 60F;
    public float FastMoveMultiplier = 3F;

    private SpaceCam _cam;

    public void Start()
    {
        _cam = transform.GetComponent<SpaceCam>();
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

        // Multiplier for movement and height only; rotation and tilt ignore it. With
        // FastMoveMultiplier 3 and MoveSpeed 30, a full axis moves at 90 units per second.
        var speed = 1f;

        if (OneOfKeyPressed(KeyInputSettings.FastMoveModifierKeys))
            speed = FastMoveMultiplier;
        
        // Scaling by the camera's own delta time turns speeds into per-second rates. For example,
        // axis 1 with delta 0.02 gives 0.02, and with RotationSpeed 100 the camera rotates by 2.
        var forward = GetAxis(KeyInputSettings.ForwardAxis) * _cam.GetInternalDeltaTime();
        var strafe = GetAxis(KeyInputSettings.StrafeAxis) * _cam.GetInternalDeltaTime();
        
        
        if (OneOfKeyPressed(KeyInputSettings.RotateModifierKeys))
        {
            _cam.AddRotation(forward * RotationSpeed);
            // The strafe value is negated before tilting, so the axis's positive direction tilts
            // negatively.
            _cam.AddTilt(-strafe * TiltSpeed);
        }
        else
        {
            _cam.AddForward(strafe * MoveSpeed * speed);
            // Example: forward 0.02 × StrafeSpeed 30 × speed 1 × 2.5 gives a strafe of 1.5.
            _cam.AddStrafe(forward * StrafeSpeed * speed * 2.5f);
        }

        // A named axis takes precedence over the keys. Because of the else-if chain, holding both
        // keys applies only the up key.
        if (!string.IsNullOrEmpty(KeyInputSettings.MoveUpDownAxis))
        {
            var delta = GetAxis(KeyInputSettings.MoveUpDownAxis) * _cam.GetInternalDeltaTime();

            _cam.AddHeight(delta * HeightSpeed * speed);
        }
        else if (Input.GetKey(KeyInputSettings.MoveUpKey))
        {
            _cam.AddHeight(1 * HeightSpeed * speed * _cam.GetInternalDeltaTime());
        }
        else if (Input.GetKey(KeyInputSettings.MoveDownKey))
        {
            _cam.AddHeight(-1 * HeightSpeed * speed * _cam.GetInternalDeltaTime());
        }
    }

    private float GetAxis(string axis)
    {
        // While the camera tracks internal time and the game is slowed below 0.98 time scale,
        // unsmoothed raw axis values are used instead of the smoothed GetAxis values.
        if( _cam.TrackTimeInternal && Time.timeScale < 0.98f)
        {
            return Input.GetAxisRaw(axis);
        }
        return Input.GetAxis(axis);
    }

    private bool OneOfKeyPressed(KeyCode[] keyCodes)
    {
        // A null or empty key list counts as not pressed, so an unset modifier never triggers.
        if (keyCodes == null || keyCodes.Length == 0)
            return false;

        return keyCodes.Any(Input.GetKey);
    }
}
