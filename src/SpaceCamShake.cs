/*
 * Produces a decaying series of random camera offsets and angle nudges. Shake stores the
 * parameters and zeroes the timer. Update counts down in the camera's internal delta time, and
 * each time the interval expires it picks a new random offset, rotation and tilt, multiplies the
 * strengths by their falloffs and uses up one count. Once the timer expires with no count left,
 * shaking turns off. AddShake applies the current values to a Camera's transform, scaled by the
 * fraction of the interval remaining, so each kick fades linearly toward zero before the next one.
 */
using System;
using UnityEngine;

/// <summary>
/// Provides camera shaking movement for the SpaceCam.
/// </summary>
[AddComponentMenu("Camera/SpaceCam Shake")]
public class SpaceCamShake : MonoBehaviour
{
    public ShakeSettings Settings;

    private bool _shakeEnabled;
    private int _shakeCount;
    /// <summary>
    /// Counts down from _shakeInterval to zero, then restarts.
    /// </summary>
    private float _shakeTime;

    private float _shakeInterval;
    private float _shakePosStr;
    private float _shakePosFalloff;
    private float _shakeRotStr;
    private float _shakeRotFalloff;

    private SpaceCam _cam;

    private Vector3 _shakeOffset;
    private float _shakeRotation;
    private float _shakeTilt;

    public bool IsShaking { get { return _shakeEnabled; } }

    /// <summary>
    /// Each exposed value is scaled by ShakeTime and reads as zero whenever shaking is off.
    /// </summary>
    [HideInInspector]
    public Vector3 ShakeOffset { get { return _shakeEnabled ? _shakeOffset * ShakeTime : Vector3.zero; } }

    [HideInInspector]
    public float ShakeRotation { get { return _shakeEnabled ? _shakeRotation * ShakeTime : 0; } }

    [HideInInspector]
    public float ShakeTilt { get { return _shakeEnabled ? _shakeTilt * ShakeTime : 0; } }

    /// <summary>
    /// Example: with interval 0.1 and 0.025 remaining, this is 0.25, so a quarter of the current
    /// kick is applied.
    /// </summary>
    private float ShakeTime { get { return Mathf.Clamp(_shakeTime / _shakeInterval, 0, 1); } }

    public void Start()
    {
        _shakeEnabled = false;
        _cam = transform.GetComponent<SpaceCam>();
    }

    public void Update()
    {
        if (!_shakeEnabled) return;
        if(_cam == null)
        {
            _cam = transform.GetComponent<SpaceCam>();
            
            if(_cam == null)
                return;
        }

        _shakeTime -= _cam.GetInternalDeltaTime();

        // generate a new random shake amount when the interval has elapsed
        if (_shakeTime <= 0)
        {
            // The last shake has run its interval.
            if (_shakeCount <= 0)
            {
                _shakeEnabled = false;
                return;
            }

            // The offset points in a random direction with length equal to the current strength,
            // and the strength then decays. With strength 1 and falloff 0.5, successive kicks are
            // 1, 0.5 and 0.25.
            _shakeOffset = UnityEngine.Random.onUnitSphere * _shakePosStr;
            _shakePosStr *= _shakePosFalloff;

            // Angles fall within ±5 × strength degrees. For example, a rotation strength of 2
            // gives a range of −10 to 10.
            var strength = 5f * _shakeRotStr;

            _shakeRotation = UnityEngine.Random.Range(-strength, strength);
            _shakeTilt = UnityEngine.Random.Range(-strength, strength);
            _shakeRotStr *= _shakeRotFalloff;
            
            // Because Shake zeroes the timer, the first kick comes on the next Update. A count of
            // n yields n kicks, then one more fading interval before shaking stops.
            _shakeTime = _shakeInterval;
            _shakeCount--;
        }
    }

    /// <summary>
    /// Options:
    ///     count: The number of shakes to perform before terminating.
    ///     interval: The time interval between shakes.
    ///     strength: strength of the shake perturbation.
    ///     falloff: % by which shake strength will decrease by each iteration.
    /// </summary>
    public void Shake(int count, float interval, float positionStrength, float positionFalloff, float rotationStrength, float rotationFalloff)
    {
        _shakeEnabled = true;
        _shakeCount = count;
        _shakeTime = 0;
        _shakeInterval = interval;
        
        _shakePosStr = positionStrength;
        _shakePosFalloff = positionFalloff;
        _shakeRotStr = rotationStrength;
        _shakeRotFalloff = rotationFalloff;
    }

    public void Shake()
    {
        Shake(Settings);
    }

    public void Shake(ShakeSettings settings)
    {
        Shake(settings.Count, settings.Interval, settings.PositionStrength, settings.PositionFalloff, settings.RotationStrength, settings.RotationFalloff);
    }

    public void CancelShake()
    {
        // Shaking stops at once, and the remaining count is discarded on the next Shake call.
        _shakeEnabled = false;
    }

    public void AddShake(Camera cam)
    {
        // Shake values are added to the transform's current pose. When not shaking, they add zero.
        cam.transform.position += ShakeOffset;

        var eulers = cam.transform.rotation.eulerAngles;
        eulers.x += ShakeTilt;
        eulers.y += ShakeRotation;
        cam.transform.rotation = Quaternion.Euler(eulers);
    }
}
