using UnityEngine;

/// <summary>
/// Tracks targets using rotation using two parts: one part tracks the target using heading and the other one tracks the target using the elevation.
/// </summary>
public class F3DTurret : MonoBehaviour {

    public Transform hub; // The part of the turret that does the horizontal heading.
    public Transform barrel; // The part of the turret that shoots and adjusts elevation.

    public float HeadingSpeed;
    public float ElevationSpeed;

    private float curElevationAngle; // Current elevation angle.

    /// <summary>
    /// The hub aims only with the part of the direction lying across its up axis, so it only yaws.
    /// The barrel uses the part across hub.right, so it only pitches.
    /// </summary>
    public void Track(Vector3 target) {
        if (hub != null && barrel != null) {

            // Project vector on plane
            Vector3 dir = F3DMath.ProjectVectorOnPlane(hub.up, (target - hub.position));

            // Rotate towards it
            hub.rotation = Quaternion.Slerp(hub.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 10);




            // Adjust turret elevation
            Vector3 dirE = F3DMath.ProjectVectorOnPlane(hub.right, (target - barrel.position));
            // Slerp by deltaTime*10 covers a fraction of the remaining angle each frame (about 17%
            // at 60 fps), easing in rather than turning at a fixed speed.
            barrel.rotation = Quaternion.Slerp(barrel.rotation, Quaternion.LookRotation(dirE), Time.deltaTime * 10);
        }
    }
}
