// Stand-in for Forge3D's F3DMath helper (only the projection F3DTurret uses).
using UnityEngine;

public static class F3DMath {

    /// <summary>
    /// The part of vector lying in the plane whose normal is planeNormal (a unit vector).
    /// </summary>
    public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector) {
        return vector - Vector3.Dot(vector, planeNormal) * planeNormal;
    }
}
