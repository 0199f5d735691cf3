/*
 * Static fields shared globally: a rotation, the main cube and a time scale.
 */
using UnityEngine;

public static class SENBDLGlobal {
    public static Quaternion sphereOfCubesRotation;
    public static SENBDLMainCube mainCube;
    public static float timeScale;
}
