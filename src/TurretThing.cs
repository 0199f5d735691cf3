/*
 * Gives a turret its own hull and visibility. Start links it to the ship's Thing at the transform
 * root and to the Targeter on its parent mount, and initTurretThing fills the hull. takeDamage
 * passes a third of each hit to the ship. Only once the ship's shield is at or below 0 does the
 * turret hull take the full hdamage. At 0 the turret disables its targeter and shows fire.
 */
using UnityEngine;

public class TurretThing : MonoBehaviour {

	public float maxHull;
	public float curHull;

	public enum TurretSize {None, Medium, VeryL, Large};
	public enum TurretType {Weapon, Mining, Repair};

	public TurretSize turretSize;

	public int MP;
	public GameObject fire;
	public BBTargetBox targetbox;
	Thing thing;
	Targeter targeter;
	public Transform ctransform;
	public bool isVisible = true;
	public GameObject barHP;
	public Renderer[] meshRenderers;
	
	// Use this for initialization
	void Start () {
		thing = transform.root.GetComponent<Thing>();
		targeter = transform.parent.GetComponent<Targeter>();
		targetbox = GetComponent<BBTargetBox>();
		
		targeter.turretThing = this;
		ctransform = transform;
		
		if (fire != null) {
			fire.SetActive(false);
		}	
		
		getRenderers ();
	}
	
	public void getRenderers (){
		meshRenderers = transform.GetComponentsInChildren<Renderer>();
	}

	public void initTurretThing()
	{
		thing = transform.root.GetComponent<Thing>();
		curHull = maxHull;
	}
	
	public void setTurretVisible(bool amI)
	{
		if (meshRenderers.Length <= 0) {
			getRenderers();
		}
		
		isVisible = amI;
		
		foreach (Renderer mr in meshRenderers)
		{
			mr.enabled = amI;
		}
	}
	
	public void takeDamage(float sdamage, float hdamage, Vector3 hitpoint){
		// The ship takes a third of the hit, while the turret loses the full hdamage. For example,
		// hdamage 30 costs the ship 10 through mechanics and the turret 30.
		thing.mechanics.takeDamage(sdamage/3, hdamage/3, hitpoint);
		
		if (thing.shipAttributes.curShield <= 0) {
			
			
			if (curHull > 0) {
				curHull = curHull - hdamage;
			}
			
			if (curHull <= 0) {
				targeter.isAble = false;
				targeter.nullTarget ();
				if (fire != null) {
					fire.SetActive(true);
				}
			}
		}
	}
}
