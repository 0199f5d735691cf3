/*
 * Spins the object every frame at fixed rates around its own x, y and z axes.
 */
using UnityEngine;

public class RotationController : MonoBehaviour
{
	private Transform tr;	

	public float speedX = 20f;
	public float speedY = 40f;
	public float speedZ = 80f;				
		
	
	private void Awake(){
		tr = GetComponent<Transform>();
	}

	private void Update(){				
		// Rates are in degrees per second, scaled by frame time so the spin does not depend on
		// frame rate.
		tr.Rotate(speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
	}
	
}
