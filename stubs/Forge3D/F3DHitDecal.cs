// Stand-in for Forge3D's F3DHitDecal (plain: keeps the last hit instead of drawing a decal).
using UnityEngine;

public class F3DHitDecal : MonoBehaviour {

    public Vector4 lastHit;
    public int hitCount;

    /// <summary>
    /// x, y, z is the world point hit; w is the strength.
    /// </summary>
    public void OnHit(Vector4 hit) {
        lastHit = hit;
        hitCount++;
    }
}
