/*
 * Spends three quarters of the selected ship's maximum energy to warp it to its move point;
 * nothing happens without a selection or when drainEnergy returns false.
 */
using UnityEngine;
public class CoreAbility : MonoBehaviour 
{
	
	Core core;
	
	// Use this for initialization
	void Start () 
	{
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
	}
	public void shortJump()
	{
		if (core.orders.selectedShip == null)
			return;
		Thing thing = core.things[core.orders.selectedShip];
		if (thing.drainEnergy(thing.shipAttributes.maxEnergy * .75f) == false)
            return;

        thing.movement.WarpToMovepoint();
	}
}
