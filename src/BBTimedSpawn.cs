/*
 * Spawns one ship of the given faction at this object's position and rotation after secondsWait
 * seconds, builds its attributes from its hull shape, initialises it, stores its transform in
 * SUBJECT and starts its appear effect one second later.
 */
using UnityEngine;


public class BBTimedSpawn : MonoBehaviour {

private Core bbcore;
public Transform toSpawn;
public float secondsWait;
	public Mechanics.Factions faction;

public Transform SUBJECT;

	// Use this for initialization
	void Start () {
	
	bbcore = ( GameObject.Find("_CoreScripts").GetComponent<Core>() );
	FF.Time.AddTimer ( secondsWait, 1, spawn );

		}
	
		
	void spawn ()
		{

		Thing theThing = bbcore.generateShip (toSpawn, transform.position, transform.rotation, faction);

		theThing.shipAttributes = new ObjectAttributes ();
		theThing.shipAttributes.getShipAttributes (theThing.hullShape);
		theThing.Initialise ();
		
		SUBJECT = theThing.ctransform;
	
		FF.Time.AddTimer( 1, 1, theThing.fx.Appear );

		
		}
	
}
