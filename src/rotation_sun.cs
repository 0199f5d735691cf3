using UnityEngine;

public class rotation_sun : MonoBehaviour {

    float rot_speed;
    // Use this for initialization
    void Start() {

        // Picked once per instance, in degrees per second, so each object spins at its own rate.
        rot_speed = Random.Range(6f, 10f);

    }

    // Update is called once per frame
    void Update() {        
        transform.Rotate(Vector3.up, Time.deltaTime * rot_speed);

    }

}
