/*
 * Stateless static math helpers: inclusive range checks, byte-to-megabyte conversion, linear
 * rescaling, the sign of a turn about an axis, and projection onto a plane.
 */
using UnityEngine;

public class FCMath : MonoBehaviour
{
    /*************************************************************************/

    public static bool InRange(int num, int from, int to)
    {
        // Both ends are inclusive; when from is greater than to, nothing matches.
        return ((num >= from) && (num <= to)) ? true : false;
    }

    /*************************************************************************/

    public static bool InRange(float num, float from, float to)
    {
        return ((num >= from) && (num <= to)) ? true : false;
    }

    /*************************************************************************/

    public static double ConvertBytesToMegabytes(long bytes)
    {
        // Divides in float, so 1048576 bytes gives 1.0, and large counts lose precision before
        // widening to double.
        return ((bytes / 1024f) / 1024f);
    }

    /*************************************************************************/

    public static float ScaleRange(float value, float oldA, float oldB, float newA, float newB)
    {
        // Linear map without clamping: 5 in 0..10 maps to 150 in 100..200. If oldA equals oldB,
        // this divides by zero.
        return (((newB - newA) * (value - oldA)) / (oldB - oldA) + newA);
    }

    /*************************************************************************/

    public static float AngleDirection(Vector3 from, Vector3 to, Vector3 up)
    {
        Vector3 cross = Vector3.Cross(from, to);
        float dot = Vector3.Dot(cross, up);

        // For example, from forward to right with up (0,1,0) gives a cross of up, so the result is
        // 1; parallel vectors give 0.
        if (dot > 0.0f)
        {
            return 1.0f;
        }
        else if (dot < 0.0f)
        {
            return -1.0f;
        }

        return 0.0f;
    }

    /*************************************************************************/

    public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
    {
        // Removes the component along planeNormal; the result is exact only for a unit-length
        // normal.
        return vector - ((Vector3.Dot(vector, planeNormal)) * planeNormal);
    }
}
