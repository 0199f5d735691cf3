using UnityEngine;

public class Abilities : MonoBehaviour {
	
	private Core core;
	private Thing thing;

	public enum AbilitiesList {None, Mining, Afterburner, Missiles, Warp, BombingRun};
	public AbilitiesList activeAbility = AbilitiesList.None;
	
	// Use this for initialization
	void Start () {
		core = GameObject.Find ("_CoreScripts").GetComponent<Core>();
		thing = GetComponent<Thing>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Fleet is ordered to enter the Mining Ability state
    /// </summary>
    public void setMine() {
        // An unavailable ship ignores the order. If it is a leader, its wing is not ordered
        // either.
        if (!thing.movement.isAvailable())    return;
        
        thing.movement.isFollowingWL = false;
        thing.movement.movePoint = core.ai.GetMiningWaypoint(this.gameObject);
        thing.enableTurrets(true);
        thing.movement.shipState = Move.ShipState.Mining;
        thing.flotillaWing.activeWingAbilty = AbilitiesList.Mining;
        activeAbility = AbilitiesList.Mining;
		
		// Only the wing leader passes the order on. Wingmen return here, so the order spreads one
		// level only.
		if (thing.formation.position != Formation.Position.Wingleader)
			return;
		
		foreach (GameObject wingman in thing.formation.wing)	{
			core.things[wingman].abilities.setMine();
		}
    }

    /// <summary>
    /// Increase the resource count. Resource count will increase if Cargo isn't full. Unload resource if Full
    /// </summary>
    /// <param name="quant">amount to increase resource by</param>
    public void mineOre(float quant) {
        // Only a full wing leader docks with its home carrier, and then it mines nothing. Wingmen
        // keep mining, capped at capacity.
        if ((thing.shipAttributes.cargoTotal >= thing.shipAttributes.cargoCapacity) && thing.formation.position == Formation.Position.Wingleader) {
            GameObject homeCarrier = thing.formation.homeCarrier;
            core.things[homeCarrier].carrier.dock(this.gameObject);
            thing.assessTurretTargets();
        }
        else {
            thing.shipAttributes.cargoTotal += quant;
            thing.shipAttributes.cargoMetal1 += quant;
            if (thing.shipAttributes.cargoTotal > thing.shipAttributes.cargoCapacity)
                thing.shipAttributes.cargoTotal = thing.shipAttributes.cargoCapacity;
                // This check runs whether or not the one above it did. Example: capacity 100,
                // total 98, metal 98, quant 5 gives total 100 and metal 100.
                if (thing.shipAttributes.cargoMetal1 > thing.shipAttributes.cargoCapacity)
                    thing.shipAttributes.cargoMetal1 = thing.shipAttributes.cargoCapacity;
        }
    }


}
