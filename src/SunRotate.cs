using UnityEngine;

public class SunRotate : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        // Spins about the local Y axis at 10 degrees per second, frame-rate independent.
        this.transform.Rotate(0, 10 * Time.deltaTime, 0, Space.Self);
	
	}
}
