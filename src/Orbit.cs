/*
 * Moves a helper object, widget, which Start creates, in a circle of a set radius around a target.
 * setupOrbit sets the target and radius, snaps the widget to that distance and sets go. After
 * that, each Update holds the widget at that distance and turns it about the world up axis at
 * rotationSpeed degrees per second.
 */
using UnityEngine;

public class Orbit : MonoBehaviour {
	public Transform center;
	public Vector3 axis;
	public Vector3 desiredPosition;
	public float rotationSpeed;
	public float radius = 2.0f;
	public float radiusSpeed = 1000.0f;
	public Vector3 offset;
	public GameObject target;
	public bool go;
	
	private GameObject GridRef;
	private bool debug = false;
 
    public GameObject widget;
	
	void Start ()
	{ 	
		GridRef = GameObject.Find("BattleGrid");
		axis = GridRef.transform.up;
	
        if (debug)
	    {
	        widget = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            widget.transform.localScale *= 50;
	        widget.renderer.material.color = Color.white;
	    }
        else
	    {
	        widget = new GameObject();
	    }
	}

    void Update ()
    {
        if (go)
        {
            rotate();
        }
    }
	
	void rotate()
	{
		center = target.transform;
		widget.transform.position = target.transform.position + (widget.transform.position - (target.transform.position)).normalized * radius;
		widget.transform.RotateAround(target.transform.position, Vector3.up, rotationSpeed*Time.deltaTime);
	}
	
	public void setupOrbit(GameObject tar, float rad)
	{
		radius = rad;
		target = tar;
		center = tar.transform;
		// If the widget sits exactly at the center, the zero direction normalizes to zero, so the
		// widget stays at the center.
		widget.transform.position = (widget.transform.position - (center.position)).normalized * radius + (center.position);
		
		go = true;
	}
}
