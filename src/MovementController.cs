/*
 * Swings the object to and fro along each selected world axis around its position at Awake, with
 * one sine phase shared by all axes.
 */
using UnityEngine;

public class MovementController : MonoBehaviour
{
	public float speed = 1.2f;
	
	public Vector3 amplitude = Vector3.one;	// amplitude vector
	
	public bool moveX;
	public bool moveY;
	public bool moveZ;

	private Transform tr;
	
	private float counter;
	
	private Vector3 initialPosition;
	
	
	private void Awake(){
		tr = GetComponent<Transform>();
		
		initialPosition = tr.position;
		
		counter = 0;
	}
	
	// Update is called once per frame
	private void Update ()
	{		
		// The phase grows by speed radians per second, so one full swing takes 2π/speed seconds,
		// about 5.24 s at the default 1.2.
		counter += Time.deltaTime * speed;
		
		// Unselected axes stay at their start value; a selected axis spans start ± amplitude, so y
		// runs from 3 to 7 for start 5 and amplitude 2.
		Vector3 newPosition = new Vector3(moveX ? initialPosition.x + (amplitude.x * Mathf.Sin(counter)) : initialPosition.x,
		                                  moveY ? initialPosition.y + (amplitude.y * Mathf.Sin(counter)) : initialPosition.y,
		                                  moveZ ? initialPosition.z + (amplitude.z * Mathf.Sin(counter)) : initialPosition.z);
		
		tr.position = newPosition;
	}
}
