// Stand-in for Forge3D's F3DLightning beam (plain: no drawing; it deals the laser's damage along its length).
using UnityEngine;

public class F3DLightning : MonoBehaviour {

    public float sdamage;
    public float hdamage;
    public float maxBeamLength;

    bool struck;

    void OnEnable() {
        struck = false;
    }

    void OnSpawned() {
        struck = false;
    }

    /// <summary>
    /// One hit per firing, as F3DBeam.
    /// </summary>
    void Update() {
        if (!struck) {
            struck = F3DBeam.Strike(transform, maxBeamLength, sdamage, hdamage);
        }
    }
}
