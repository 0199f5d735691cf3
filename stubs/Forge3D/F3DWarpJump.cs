// Stand-in for Forge3D's F3DWarpJump warp effect (plain: only the point where the arriving ship sits).
using UnityEngine;

public class F3DWarpJump : MonoBehaviour {

    [SerializeField] Transform shipPos;

    /// <summary>
    /// The effect's own transform when the prefab names no other point.
    /// </summary>
    public Transform ShipPos {
        get { return shipPos ? shipPos : transform; }
        set { shipPos = value; }
    }
}
