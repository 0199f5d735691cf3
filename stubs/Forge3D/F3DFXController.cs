// Stand-in for Forge3D's F3DFXController (plain: keeps the firing state, draws no effects).
using UnityEngine;

public class F3DFXController : MonoBehaviour {

    static F3DFXController current;

    /// <summary>
    /// The controller in the scene, found once it has been added.
    /// </summary>
    public static F3DFXController instance {
        get {
            if (!current) {
                current = (F3DFXController)FindObjectOfType(typeof(F3DFXController));
            }
            return current;
        }
    }

    public bool isFiring;
    public int fireCount;

    void Awake() {
        current = this;
    }

    public void Fire() {
        isFiring = true;
        fireCount++;
    }

    public void Stop() {
        isFiring = false;
    }
}
