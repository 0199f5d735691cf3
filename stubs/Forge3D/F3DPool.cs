// Stand-in for Forge3D's F3DPool (plain: a despawned sound object is destroyed).
using UnityEngine;

public class F3DPool {

    public static readonly F3DPool instance = new F3DPool();

    public void Despawn(Transform target) {
        if (target) {
            Object.Destroy(target.gameObject);
        }
    }
}
