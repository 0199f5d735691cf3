/*
 * Static easing helpers move a value toward a target by a frame-time-scaled Lerp step and snap to
 * the target within one unit. The component's own Awake, Init and Update do nothing.
 */
using UnityEngine;

public class FCTween : MonoBehaviour
{
    /*************************************************************************/

    void Awake()
    {
        Init();
    }

    /*************************************************************************/

    void Init()
    {
        
    }

    /*************************************************************************/

    public static float LerpValue(float from, float to, float speed = 1.0f)
    {
        // The step is deltaTime*speed of the remaining gap, so 0 to 10 at 60 fps with speed 1
        // gives about 0.167. A gap of 1 or less returns the target.
        return ((Mathf.Abs(to - from) > 1.0f)) ? Mathf.Lerp(from, to, Time.deltaTime * speed) : to;
    }

    /*************************************************************************/

    public static int LerpValue(int from, int to, float speed = 1.0f)
    {
        // The step is rounded up to a whole unit towards the target, and gaps of 1 or less snap to the target.
        float value = Mathf.Lerp(from, to, Time.deltaTime * speed);
        // Example: 0 to 10 with deltaTime 0.02 and speed 1 lerps to 0.2, and CeilToInt makes it 1,
        // so the int value never stalls.
        return ((Mathf.Abs(to - from) > 1)) ? (to > from ? Mathf.CeilToInt(value) : Mathf.FloorToInt(value)) : to;
    }

    /*************************************************************************/

    public static int LerpValueFixed(int from, int to, float speed = 1.0f)
    {
        // Same as the int LerpValue, but scaled by fixedDeltaTime for calls from FixedUpdate.
        float value = Mathf.Lerp(from, to, Time.fixedDeltaTime * speed);
        return ((Mathf.Abs(to - from) > 1)) ? (to > from ? Mathf.CeilToInt(value) : Mathf.FloorToInt(value)) : to;
    }

    /*************************************************************************/

    void Update()
    {

    }
}
