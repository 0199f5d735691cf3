/*
 * Decides what each AI-driven ship does, looking up its Thing in core.things by the ship's
 * GameObject. EnteredSystem picks a starting order from the ship's abilities, its place in the
 * formation and its mentality. OrderChange runs whenever a ship needs a new order, routing by
 * shipState to the next guard, attack, mining or static-attack step. TargetDestroyed clears a dead
 * target and falls back to guarding or idling. Start must run before any of these, because it
 * caches the Core and AACore components found by object name.
 */
using UnityEngine;
using System.Collections.Generic;


public class CoreAI : MonoBehaviour {

	public GameObject objectivePlayer;
	public GameObject objectiveMerc;
	public GameObject objectiveTCN;

	/// <summary>
	/// Every method below indexes core.things by the ship's GameObject, so this must be set by
	/// Start first.
	/// </summary>
	Core core;
	AACore aacore;

	void  Start ()
	{
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
	}

    public void Docked(GameObject ship)
    {
		Thing thing = core.things[ship];
    }

	/// <summary>
	/// Only the Attack mentality acts here, switching auto-attack on for the flotilla leader's real
	/// ship; Mining and any other mentality leave the flotilla unchanged.
	/// </summary>
	public void EnteredSystemFlotilla(AAFlotilla flotilla)
	{
		switch (flotilla.mentality)
		{
		case Mechanics.Mentality.Attack:
			core.things[flotilla.flotillaLeader.shipReal.gameObject].movement.autoAttack = true;
			if(Core.instance.controller.Stage1Prop != null)
			{
			}
			break;
		case Mechanics.Mentality.Mining:
			break;
		}
	}
	
	public void EnteredSystem(GameObject ship)
    {
		Thing thing = core.things[ship];
	
		// Mining takes priority: a ship whose active ability is Mining starts mining and skips
		// every formation rule below. The check uses Unity's object truthiness, so a ship without
		// abilities goes on to the formation checks.
		if(thing.abilities)
		{
			if(thing.abilities.activeAbility == Abilities.AbilitiesList.Mining)
			{
				thing.abilities.setMine();
				return;	
			}
		}
		
        // The branches are tried in order: following a flotilla leader beats following a wing
        // leader, which beats leading a wing.
        if (thing.formation.flotillaLeader != null)
		{
			//Behind a Flotilla Leader.
			if(thing.mechanics.mentality == Mechanics.Mentality.Attack)
			{
				thing.movement.autoAttack = true;
			}
		    followFlotillaLeader(ship);
		}
		else if (thing.formation.wingLeader != null)
		{
					//Behind a WL.
					Thing wl = core.things[thing.formation.wingLeader];
					// If the wing leader is not available, the wingmate guards its home carrier
					// instead of joining it.
					if(wl.movement.isAvailable() == false) { GuardHomeCarrier(ship); return; }
					//The WL needs to be available. 
					switch (thing.formation.position)
					{
						// Escorts drop any queued move points and pack-guard the wing leader
						// itself.
						case Formation.Position.Escort:
							thing.movement.clearMovePoints();
							thing.movement.SetPackGuard(thing.formation.wingLeader, Move.ShipState.Guarding);
							break;
						case Formation.Position.Wing:
							// Wing members that can mine copy a mining leader; otherwise they fall in behind it.
							if(wl.movement.shipState == Move.ShipState.Mining && thing.abilities)
							{
								thing.abilities.setMine();
							}
							else
							{
								FollowWingleader(ship);
							}
							break;
					}
		}
		else if (thing.formation.position == Formation.Position.Wingleader)
		{
            //Wing Leader with no Flottilla Leader
            switch (thing.mechanics.mentality)
		    {
				// All four mentalities first form the pack up and clear queued move points, and
				// differ only in the order given afterwards; Attack also turns auto-attack on and
				// lets mechanics choose a target itself.
				case Mechanics.Mentality.Attack:
					Debug.Log("Attaack! "+ship.gameObject);
	                thing.movement.autoAttack = true;
					thing.movement.packFormUp();
					thing.movement.clearMovePoints();
	                thing.mechanics.autoEngageTarget(true);
					break;
				case Mechanics.Mentality.Guard:
					thing.movement.packFormUp();
					thing.movement.clearMovePoints();
					thing.movement.SetGuard(thing.formation.homeCarrier, Move.ShipState.Guarding);
					break;
				// AggressivePatrol and ShowPatrol take identical steps here: a patrol route is
				// built and the state set to Moving.
				case Mechanics.Mentality.AggressivePatrol:
					thing.movement.packFormUp();
					thing.movement.clearMovePoints();
		    		thing.mechanics.createPatrolRoute();
					thing.movement.shipState = Move.ShipState.Moving;
					break;
				case Mechanics.Mentality.ShowPatrol:
					thing.movement.packFormUp();
					thing.movement.clearMovePoints();
					thing.mechanics.createPatrolRoute();
					thing.movement.shipState = Move.ShipState.Moving;
					break;
			   }
		}
		else
		{
			// A ship with no leader role at all guards its home carrier.
			GuardHomeCarrier(ship);
		}
    }
	
	public Vector3 GetMiningWaypoint(GameObject ship)
	{
		Thing thing = core.things[ship];
	    // Linear scan for the nearest field by centre distance: with fields at 40 and 120 units,
	    // the 40-unit one wins. Because the comparison is strict, a tie keeps the earlier field in
	    // list order.
	    float closest = Mathf.Infinity;
		AsteroidFieldGen closestField = null;
		
		foreach (AsteroidFieldGen field in core.asteroidFieldsList)
		{
			float dist = Vector3.Distance(field.ctransform.position, thing.ctransform.position);
			if (dist < closest)
			{
				closest = dist;
				closestField = field;
			}
		}
		
		// If asteroidFieldsList is empty, closestField stays null and this line throws. The result
		// is a random point within xTheatreMax of the nearest field's centre; with xTheatreMax 50
		// it can land up to 50 units away in any direction.
		return closestField.ctransform.position + Random
				.insideUnitSphere * closestField.xTheatreMax;
	}
    /// <summary>
    /// Forms the pack up and clears move points before engaging, so the ship starts from an empty
    /// move queue.
    /// </summary>
    public void Attack(GameObject ship)
    {
		Thing thing = core.things[ship];
        thing.movement.packFormUp();
		thing.movement.clearMovePoints();
        thing.mechanics.engageTarget();
    }
    public void GuardHomeCarrier(GameObject ship)
    {
		Thing thing = core.things[ship];
		thing.movement.clearMovePoints();
		// Without a home carrier the ship is left with no move points and no new guard order.
		if(thing.formation.homeCarrier)
		{
			thing.movement.SetPackGuard(thing.formation.homeCarrier, Move.ShipState.Guarding);
		}
    }
    /// <summary>
    /// Puts the ship in Moving state with isFollowingWL set, after dropping any queued move points.
    /// </summary>
    public void FollowWingleader(GameObject ship)
    {
		Thing thing = core.things[ship];
		thing.movement.clearMovePoints();
		thing.movement.shipState = Move.ShipState.Moving;
		thing.movement.isFollowingWL = true;
    }
	/// <summary>
	/// Unlike FollowWingleader, this keeps the current state and initialises a move point instead
	/// of clearing them.
	/// </summary>
	public void followFlotillaLeader(GameObject ship)
    {
		Thing thing = core.things[ship];
		thing.movement.isFollowingFL = true;
		thing.movement.initialiseMovePoint();
    }

    /// <summary>
    /// Guarding ships drop back to passive guard. Attacking ships do so only when they have a home
    /// carrier, and otherwise go idle with ShipState.None. Any other state is kept, with only the
    /// target cleared.
    /// </summary>
    public void TargetDestroyed(GameObject ship) {
		Debug.Log("Destroyed target selected!!!");
		Thing thing = core.things[ship];
        thing.movement.currentTarget = null;

        switch (thing.movement.shipState)
		{
		case Move.ShipState.Guarding:
			thing.movement.SetPassiveGuard(false);
			break;
		case Move.ShipState.Attacking:
		case Move.ShipState.AttackRun:
			if(thing.formation.homeCarrier)
			{
				thing.movement.SetPassiveGuard(false);
			}
			else
			{
				thing.movement.shipState = Move.ShipState.None;
			}
			break;
		}
    }

    //called by the Move class to decide where to go next.
    public void OrderChange(GameObject ship)
    {
		Thing thing = core.things[ship];
		
        // Attacking and AttackRun share the same follow-up; states not listed here, such as Moving
        // or Docked, get no new order.
        switch (thing.movement.shipState)
        {
            case Move.ShipState.Guarding:
                NextGuardTarget(ship);
				
                break;
            case Move.ShipState.Attacking:
                NextAttackTarget(ship);
                break;
            case Move.ShipState.AttackRun:
                NextAttackTarget(ship);
                break;
			case Move.ShipState.Mining:
                NextMineWaypoint(ship);
                break;
			case Move.ShipState.AttackStatic:
                NextAttackAction(ship);
                break;
        }
    }
	
     /// <summary>
     /// Capital hulls get no new order and stay as they are; any other hull switches to guarding
     /// its current target in Attacking state.
     /// </summary>
     void NextAttackAction(GameObject ship)
    {
		Thing thing = core.things[ship];
		if(thing.hullType != Thing.HullTypes.Capital) 
		{
			thing.movement.SetGuard(thing.movement.currentTarget, Move.ShipState.Attacking);
		}
	}
	
	/// <summary>
	/// A Mining flotilla spawns its real ships only once, since realShipsSpawned guards against
	/// repeats, and then sets a timer to call launchAll.
	/// </summary>
	public void OrderChange(AAFlotilla flotilla)
	{
		switch (flotilla.mentality)
		{
		case Mechanics.Mentality.Attack:
			break;
		case Mechanics.Mentality.Mining:
			if(flotilla.realShipsSpawned == true) return;
			flotilla.spawnFlotillaReal();
			FF.Time.AddTimer(3,1, flotilla.launchAll);
			break;
		}
	}

    /// <summary>
    /// Each mining leg picks a fresh random point near the nearest field, so successive legs move
    /// the ship around that field.
    /// </summary>
    void NextMineWaypoint(GameObject ship)
    {
		Thing thing = core.things[ship];
		thing.movement.movePoint = GetMiningWaypoint(ship);
		thing.movement.shipState = Move.ShipState.Mining;
    }


    /// <summary>
    /// Call Back from Move
    /// Currently just sets the behaviour for a Wingleader.
    /// </summary>
    /// <param name="ship"></param>
    private void NextGuardTarget(GameObject ship)
    {
		Thing thing = core.things[ship];
		
        // With no target, a wing member rejoins its wing leader and a wing leader returns to
        // passive guard; escorts and other positions get no new order. With a target, the ship
        // takes its next waypoint relative to that target.
        if (thing.movement.currentTarget == null)
        {
            if (thing.formation.position == Formation.Position.Wing)
					FollowWingleader(ship);
			if (thing.formation.position == Formation.Position.Wingleader)
			    core.things[ship].movement.SetPassiveGuard(false);
        }
        else
        {
            thing.movement.getWaypoint(thing.movement.currentTarget);
        }
    }

    private void NextAttackTarget(GameObject ship)
    {
		Thing thing = core.things[ship];
        if (thing.movement.currentTarget == null)
        {
            if (thing.formation.position == Formation.Position.Wing)
                FollowWingleader(ship);
            if (thing.formation.position == Formation.Position.Wingleader)
            {
				GuardHomeCarrier(ship);
            }
        }
        else if (thing.fixedweapons && thing.fixedweapons.readyToFire)
        {
            float distance = Vector3.Distance(thing.ctransform.position, thing.movement.currentTarget.transform.position);
            if (distance > thing.fixedweapons.minDistance)
                attackRunAtTarget(ship);
            else
                attackGetNextWaypoint(ship);
        }
        else
        {
            attackGetNextWaypoint(ship);
        }
    }
	
	/// <summary>
	/// True when the current target appears in the enemy list that Core returns for this ship's
	/// faction.
	/// </summary>
	private bool hasHostileTarget(GameObject ship)
	{
		Thing thing = core.things[ship];
		GameObject enemy = thing.movement.currentTarget;
		List<GameObject> enemyList = core.getEnemyList(thing.faction);

		if(enemyList.Contains(enemy)) return true;
		else return false;
	}

    private void attackGetNextWaypoint(GameObject ship)
    {
		Thing thing = core.things[ship];
        thing.movement.getWaypoint(thing.movement.currentTarget);
        thing.movement.shipState = Move.ShipState.Attacking;
    }

    /// <summary>
    /// Called from AI class or CallBack. Sets the target for all ships.
    /// </summary>
    /// <param name="ship"></param>
    public void attackRunAtTarget(GameObject ship)
    {
		// A wing leader hands its own current target to every wingmate before aiming its waypoint
		// at the target's position. currentTarget must be non-null here, because its transform is
		// read unconditionally.
		Thing thing = core.things[ship];
        //Wingleaders lead the attack, the rest follow.
        if (thing.formation.position == Formation.Position.Wingleader)
        {
            foreach (GameObject entity in thing.formation.wing)
            {
                core.things[entity].mechanics.engageTarget(thing.movement.currentTarget);
            }
        }
        thing.movement.currentWaypoint = thing.movement.currentTarget.transform.position;
        thing.movement.shipState = Move.ShipState.AttackRun;
    }


    /// <summary>
    /// Finds this ship's faction list, then returns a random station from the first enemy faction
    /// in factionLists order that has any stations. It returns null when no enemy has stations or
    /// the faction is absent. The integer Random.Range excludes its upper bound, so the index stays
    /// inside the list.
    /// </summary>
    private GameObject getTarget(GameObject ship)
    {
		Thing thing = core.things[ship];
        foreach (Core.FactionList faction in core.factionLists)
        {
            if (faction.faction == thing.faction)
            {
                foreach (Core.FactionList enemy in core.factionLists)
                {
                    if (faction.enemies.Contains(enemy.faction))
                    {
						if(enemy.listStations.Count == 0) continue;
                        return enemy.listStations[Random.Range(0,enemy.listStations.Count)];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True for Capital and Large hulls only.
    /// </summary>
    private bool largeHullType(GameObject ship)
    {
		Thing thing = core.things[ship];
        //Is it a large hull type?
        Thing.HullTypes type;
        type = thing.hullType;
        if (type == Thing.HullTypes.Capital || type == Thing.HullTypes.Large)
            return true;
        else
            return false;
    }
	

}
