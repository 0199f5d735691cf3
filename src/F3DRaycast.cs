using UnityEngine;

/// <summary>
/// This class shows how you can cast rays in Unity and use the callback class
/// </summary>
public class F3DRaycast : MonoBehaviour {

    void Update() {
        // Left click casts once per press, while holding the right button casts every frame.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(1)) {
            RaycastHit hitInfo;
            Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			
            if (Physics.Raycast(camRay, out hitInfo, 500.0f)) {  // Increase the value, so it reaches the gun

                // Send a 'Hit' signal if our gameobject has the decal hit class
                F3DHitDecal hitDecal = hitInfo.transform.gameObject.GetComponent<F3DHitDecal>();
                // Only objects carrying F3DHitDecal react. Hits on anything else are ignored.
                if (hitDecal != null) {
                    hitDecal.OnHit(new Vector4(hitInfo.point.x, hitInfo.point.y, hitInfo.point.z, 1.0f));
                }
            }
        }
    }
}
