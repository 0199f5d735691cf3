/*
 * Each frame, aims the assigned turret at whatever the mouse cursor's camera ray hits, and calls
 * Fire on left-button press and Stop on release through the shared F3DFXController instance.
 */
using UnityEngine;

public class F3DTurretController : MonoBehaviour {
    public F3DTurret Turret;

    RaycastHit hitInfo;

    /// <summary>
    /// Pairs calls so Stop only follows a matching Fire.
    /// </summary>
    bool isFiring;

    void TrackTurret() {
        if (Turret) {
            Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            // If nothing is hit within 500 units, Track is skipped and the turret holds its last
            // rotation.
            if (Physics.Raycast(camRay, out hitInfo, 500.0f)) {  // Increase the value, so it reaches the gun
                if (Turret != null) {
                    Turret.Track(hitInfo.point);
                }
            }
        }
    }

    void Update() {

        TrackTurret();


        // Input firing
        if (isFiring == false && Input.GetKeyDown(KeyCode.Mouse0)) {
            isFiring = true;

            F3DFXController.instance.Fire();
        }
        if (isFiring == true && Input.GetKeyUp(KeyCode.Mouse0)) {
            isFiring = false;

            F3DFXController.instance.Stop();
        }
    }
}
