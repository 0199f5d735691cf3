using UnityEngine;

/// <summary>
/// This class rotates the light in the night scene (as well as a bit of a camera offset, you see that I guess).
/// </summary>
public class F3DRotate : MonoBehaviour {

    public float Randomnes; // This variable is unused.
    public float TimeMult;

    private Vector3 defaultPos;

    void Start() {
        defaultPos = transform.position;
    }

    /// <summary>
    /// Circles the start position at radius 10, bobbing ±1 vertically at five times the orbit rate.
    /// A TimeMult of zero holds it 10 units along z.
    /// </summary>
    void Update() {

        // Just rotate around in some style
        transform.position = defaultPos + new Vector3(Mathf.Sin(Time.time * TimeMult) * 10.0f, Mathf.Sin(Time.time * TimeMult * 5) * 1, Mathf.Cos(Time.time * TimeMult) * 10.0f);
    }
}
