using UnityEngine;

/// <summary>
/// Reads SENBDLGlobal.mainCube every frame, so it must be set before the first Update.
/// </summary>
public class SENBDLGlowingOrbitingCube : MonoBehaviour {
	private float pulseSpeed;
	private float phase; //Pulse cycle offset random for variety

	//Vector3 with value of x
	private Vector3 Vec3(float x){
		return new Vector3(x,x,x);
	}

	// Use this for initialization
	void Start () {
		transform.localScale = Vec3(1.5f); //Make it bigger than a regular cube
		// At 4 to 8 radians per second, one pulse lasts about 0.8 to 1.6 seconds.
		pulseSpeed = Random.Range(4.0f, 8.0f); //choose a wide range of pulse speeds for variety
		// With the squared 0.49/0.51 pulse, brightness scales between 0.0004 and 1.
		phase = Random.Range(0.0f, Mathf.PI*2); //also the pulse cycle offset

	}
	
	// Update is called once per frame
	void Update () {
		//Get the glow color of the main cube
		Color mainColor = SENBDLGlobal.mainCube.glowColor;
		//Invert the main cube's glow color
		mainColor.r = 1.0f - mainColor.r;
		mainColor.g = 1.0f - mainColor.g;
		mainColor.b = 1.0f - mainColor.b;

		//blend glow color with white so they're still a little visible
		mainColor = Color.Lerp(mainColor, Color.white, 0.1f);

		//Pulse effect, based upon http://answers.unity3d.com/questions/618182/how-to-smoothly-pulse-a-light-intensity.html
		mainColor *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2);

		//apply color.
		renderer.material.SetColor("_EmissionColor", mainColor);
		//for lighting
		light.color = mainColor;
	}
}
