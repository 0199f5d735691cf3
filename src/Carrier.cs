/*
 * Runs a carrier's hangar: wings stored as data (ships with no spawned shipReal) are spawned and
 * queued to leave through bays[0], and returning ships are queued to fly to bays[1] and be hidden.
 * Start must run first, because it finds the Core, gives every bay a BayAnimator and starts the
 * timer that calls RefineTimer. RefineTimer converts stored cargo into player metal and relaunches
 * docked mining wings once they are empty. Update drains two FIFO queues: dockList, one ship at a
 * time while dockBusy is false, and launchList, one ship per launchSpeed seconds while bay 0 is
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Carrier : MonoBehaviour
{
	/// <summary>
	/// Bays are used by index: element 0 launches ships and element 1 receives docking ships, so
	/// the list needs at least two entries.
	/// </summary>
	public List<GameObject> spares = new List<GameObject>();
	public List<GameObject> dockedWingLeaders;
	public List<GameObject> wingLeaders;
	public GameObject preDockPos;
	public GameObject dockPos;
	public GameObject dockingWingLeader;
	public GameObject launchingWingLeader;
	/// <summary>
	/// Minimum number of seconds between two launches from bay 0.
	/// </summary>
	public float launchSpeed = 3;

	Core bbcore;
	Thing thing;

	public Mechanics.Mentality mentality;
	public List<AAFlotilla.FlotillaWing> wings;
	public List<CarrierGroup> wingsOLD;
	public List<Bay> bays = new List<Bay>();
	public List<GameObject> launchList;
	/// <summary>
	/// Time of the last launch; Update compares it with launchSpeed to space out launches.
	/// </summary>
	public float launchTime;
	public int wingsLaunched;

	bool launched;

	/// <summary>
	/// FIFO of ships waiting to be sent toward bay 1; dock adds wingmen before their leader.
	/// </summary>
	List<GameObject> dockList = new List<GameObject>();
	int timerID = -1;

	void Start()
	{
		bbcore = GameObject.Find ("_CoreScripts").GetComponent<Core>();
		thing = GetComponent<Thing>();

		launchTime = Time.time;

		foreach(Bay b in bays)
		{
			b.bayAnimator = gameObject.AddComponent<BayAnimator>();
		}

		// After 3 seconds the timer calls RefineTimer.
		timerID2 = FF.Time.AddTimer(3f, RefineTimer);
	}

	float testTime;

	public void RepairTimer()
	{
		foreach(CarrierGroup group in wingsOLD)
		{
			foreach(WingEntry entry in group.wing)
			{
				Thing nsThing = bbcore.things[entry.realShip];
				if(nsThing.movement.shipState == Move.ShipState.Docked)
				{

				}
			}
		}
	}

	int timerID2;
	/// <summary>
	/// Only ships with no spawned shipReal are processed. Each loaded ship loses 50 cargo and the
	/// player gains 7 Metal1, even when less than 50 is left: with cargoTotal 30, both values drop
	/// to -20, are clamped to 0, and 7 metal is still added. Once a docked Mining wing holds no
	/// cargo it is launched. Because spawnWingReal fills shipReal before its first yield, the
	/// remaining ships of that wing are skipped.
	/// </summary>
	public void RefineTimer() 
	{
		foreach(AAFlotilla.FlotillaWing w in wings)
		{
			foreach(AAFlotilla.FlotillaShip ship in w.wing)
			{
				if(ship.shipReal == null)
				{
					if(ship.shipAttributes.cargoTotal > 0)
					{
						ship.shipAttributes.cargoMetal1 -= 50;
						ship.shipAttributes.cargoTotal -= 50;

						ship.shipAttributes.cargoTotal = Mathf.Clamp(ship.shipAttributes.cargoTotal, 0, ship.shipAttributes.cargoCapacity);
						ship.shipAttributes.cargoMetal1 = Mathf.Clamp(ship.shipAttributes.cargoMetal1, 0, ship.shipAttributes.cargoCapacity);

						if(thing.faction == Mechanics.Factions.Player)
						{
							bbcore.player.setMetal1(bbcore.player.resources.Metal1 + 7);
						}
					}
					else if(w.activeWingAbilty == Abilities.AbilitiesList.Mining && isDocked(w))
					{
						bool shouldLaunch = true;
						foreach(AAFlotilla.FlotillaShip ship2 in w.wing)
						{
							if(ship2.shipAttributes.cargoTotal > 0)
							{
								shouldLaunch = false;
							}
						}
						
						if(shouldLaunch)
						{
							launch (w);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True when no ship in the wing has a spawned shipReal; an empty wing counts as docked.
	/// </summary>
	bool isDocked(AAFlotilla.FlotillaWing fw)
	{
		bool ret = true;

		foreach(AAFlotilla.FlotillaShip ship in fw.wing)
		{
			if(ship.shipReal != null)
			{
				ret = false;
			}
		}
		return ret;
	}

	public static void SetLayerRecursively(GameObject go, int layerNumber)
	{
		if (go == null) return;
		// Passing true includes inactive children, and the result also contains go's own
		// Transform.
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = layerNumber;
		}
	}

	void Update ()
	{
		// While dockBusy is true, no further queued ship is sent toward the dock.
		if(dockList.Count > 0 && dockBusy == false)
		{
			dockNextShip ();
		}

		if(launchList.Count > 0)
		{
			// Opening is requested on every frame while ships are waiting; the launch only happens
			// once the bay reports Open.
			bays[0].bayAnimator.open(bays[0]);

			float fireTime = Time.time - launchTime;

			if(fireTime > launchSpeed)
			{
				if(bays[0].state != Bay.State.Open)
				{
					return;
				}
				else
				{
					if(launchList.Count == 0)
					{
						bays[0].bayAnimator.close(bays[0]);
						return;
					}
					
					GameObject ship = launchList[0];
					launchShip(ship, bays[0]);
					
					launchList.Remove(ship);

					// Restarting the timer here means the next queued ship waits another
					// launchSpeed seconds, so with launchSpeed 3 a wing of four leaves over at
					// least nine seconds after the first launch.
					launchTime = Time.time;

					if(launchList.Count == 0)
						bays[0].bayAnimator.close(bays[0]);
				}
			}
		}
	}

	void setWingDocked(GameObject wingLeader, bool isDock)
	{
		// Wingmen are stored before their leader, and the Docked icon is set afterwards for the
		// whole wing.
		foreach(GameObject sp in wingLeader.GetComponent<Formation>().wing)
		{
			setDocked(sp, isDock);	
		}

		setDocked (wingLeader, isDock);

		bbcore.things[wingLeader].wingIconContainer.setIcon(CoreUX.IconTypes.Docked, true);
	}

	public void setDocked(GameObject ship, bool isDock)
	{
		Thing nsThing = bbcore.things[ship];
		nsThing.mechanics.setShipVisible(!isDock);
		// The ship is moved far away on both paths; launchShip later places it at the bay's
		// dockPos.
		nsThing.ctransform.position = new Vector3(20000, 20000, 20000);
		nsThing.agent.enabled = false;
		nsThing.targetbox.visible = !isDock;
		nsThing.targetbox.showHPBar = !isDock;
		nsThing.tacticalIcon.setVisible(!isDock);

		// Both paths despawn the real ship and disable or enable scripts. Only docking closes the dock
		// bay and marks the ship Docked (after the despawn, which clears the state).
		despawnShipReal(ship);

		if(isDock)
		{
			bays[1].bayAnimator.close(bays[1]);
			nsThing.movement.shipState = Move.ShipState.Docked;
			bbcore.ai.Docked(ship);
		}

		// This runs last, so on undocking it turns the agent back on after the line above it
		// turned it off.
		enableScripts(ship, !isDock);
	}

	public void enableScripts(GameObject sp, bool b)
	{
		Thing nsThing = bbcore.things[sp];
		nsThing.mechanics.enabled = b;
		nsThing.movement.enabled = b;
		nsThing.targetbox.enabled = b;
		nsThing.agent.enabled = b;
	}

	/// <summary>
	/// Queues the whole formation with the wingmen first, then the ship itself. Only a wing leader
	/// is regrouped and told to guard its home carrier while the queue is worked through.
	/// </summary>
	public void dock(GameObject ship)
	{
		foreach(GameObject sp in bbcore.things[ship].formation.wing)
		{
			dockList.Add(sp);
		}

		dockList.Add (ship);

		if(bbcore.things[ship].formation.position == Formation.Position.Wingleader)
		{
			bbcore.things[ship].movement.packFormUp();
			bbcore.things[ship].movement.clearMovePoints();
			bbcore.things[ship].movement.SetGuard(bbcore.things[ship].formation.homeCarrier, Move.ShipState.Guarding);

			if(bbcore.things[ship].faction == Mechanics.Factions.Player)
			{
				bbcore.things[ship].wingIconContainer.setIcon(CoreUX.IconTypes.Docked, false);
			}
		}
	}

	void despawnShipReal(GameObject ship)
	{	
		bbcore.things[ship].mechanics.despawnShip();
	}

	public void dockSingle(GameObject ship)
	{
		dockList.Add (ship);
	}

	public bool dockBusy;
	public void dockNextShip()
	{
		if(dockList.Count == 0)
			return;
		
		// FIFO order: the oldest entry is removed first, then steered toward bay 1's pre-dock
		// point.
		GameObject nextDock = dockList[0];
		dockList.RemoveAt(0);

		Thing nsThing = bbcore.things[nextDock];
		nsThing.movement.launchPoint = bays[1].preDockPos.transform;
		nsThing.movement.isFollowingWL = false;
		nsThing.movement.shipState = Move.ShipState.MovingToDock;
		dockBusy = true;
	}

	public void launch(AAFlotilla.FlotillaWing fw)
	{
		// A wing with any ship already spawned is ignored, so repeated calls cannot spawn it
		// twice.
		if(isDocked(fw)) StartCoroutine(spawnWingReal(fw));
	}

	public void launchAll()
	{
		foreach(AAFlotilla.FlotillaWing fw in wings)
		{
			launch (fw);
		}
	}

	System.Collections.IEnumerator spawnWingReal(AAFlotilla.FlotillaWing fw)
	{
		// Each ship spawns at the carrier's position with the carrier's faction.
		foreach(AAFlotilla.FlotillaShip fs in fw.wing)
		{
			Thing nsThing = bbcore.generateShip(fs.ShipRealPrefab,
			                                    thing.ctransform.position,
			                                    thing.ctransform.rotation, thing.faction);

			nsThing.shipAttributes = fs.shipAttributes;
			nsThing.Initialise();
			fs.shipReal = nsThing.ctransform;
		}
		
		// The two short waits space out spawning, pack creation and launch.
		yield return new WaitForSeconds(0.2f);
		
		List<GameObject> tempWing = new List<GameObject>();
		
		foreach(AAFlotilla.FlotillaShip sp in fw.wing)
		{
			tempWing.Add(sp.shipReal.gameObject);

			Thing nsThing = bbcore.things[sp.shipReal.gameObject];
			nsThing.setupFleetGridIcon(sp.shipIcon);
			// Its icon in the carrier window, made once: it stays with the ship while it is docked.
			if(nsThing._carrierIcon == null)
			{
				nsThing._carrierIcon = Instantiate(nsThing.tacIcon) as GameObject;
				nsThing.carrierIcon = nsThing._carrierIcon.GetComponent<UIFleetIcon>();
				nsThing.carrierIcon.setShip(nsThing.myColour, UIFleetIcon.IconType.WithBar, UIFleetIcon.UITask.Carrier);
			}
			nsThing.carrierIcon.ship = sp;
			
			nsThing.flotillaShip = sp;
			nsThing.flotillaWing = fw;
			nsThing.flotilla = thing.flotilla;

			nsThing.movement.autoAttack = fw.autoAttack;
			// The state is set to Docked so that launchRealShip accepts the new ships and queues
			// them through bay 0 instead of leaving them free.
			nsThing.movement.shipState = Move.ShipState.Docked;

			if(nsThing.abilities)
			{
				nsThing.abilities.activeAbility = fw.activeWingAbilty;
			}
			
			nsThing.formation.homeCarrier = fw.homeCarrier.shipReal.gameObject;
		}
		
		// createPack builds the formation from the new ships and returns its leader, which is
		// recorded once in wingLeaders.
		GameObject wingLeader = bbcore.createPack(tempWing);
		if(wingLeaders.Contains(wingLeader) == false)
			wingLeaders.Add(wingLeader);

		if(fw.WICScript)
		{
			fw.WICScript.ship = wingLeader;
			foreach(AAFlotilla.FlotillaShip sp in fw.wing)
			{
				Thing nsThing = bbcore.things[sp.shipReal.gameObject];
				nsThing.wingIconContainer = fw.WICScript;
			}
		}

		yield return new WaitForSeconds(0.2f);
		bbcore.things[wingLeader].mechanics.mentality = Mechanics.Mentality.Guard;
		
		launchRealShip(wingLeader);
	}
	public void launchRealShip(GameObject wingLeader)
	{
		if(wingLeader == null)
		{
			return;
		}
		// Only a leader in Docked state is queued; its wingmen follow it, so the leader leaves
		// first. Duplicates are skipped.
		dockedWingLeaders.Remove(wingLeader);
		
		if(bbcore.things[wingLeader].movement.shipState == Move.ShipState.Docked)
		{	
			if(launchList.Contains(wingLeader) == false)
				launchList.Add(wingLeader);

			if(bbcore.things[wingLeader].formation.position == Formation.Position.Wingleader)
			{		
				if(thing.faction == Mechanics.Factions.Player)
				{
					bbcore.things[wingLeader].wingIconContainer.setIcon(CoreUX.IconTypes.Launching, false);
				}
				
				foreach(GameObject wingship in wingLeader.GetComponent<Formation>().wing)
				{
					if(launchList.Contains(wingship) == false)
						launchList.Add(wingship);
				}
			}
		}
	}

	public void launchSingle(GameObject ship)
	{
		if(ship == null)
		{
			return;
		}

		// Ships that are not Docked are ignored.
		if(bbcore.things[ship].movement.shipState == Move.ShipState.Docked)
		{
			if(launchList.Contains(ship) == false)
					launchList.Add(ship);
		}
	}
	
	void launchShip(GameObject ship, Bay dockingBay)
	{
		Thing nsThing = bbcore.things[ship];

		enableScripts(ship, true);
		nsThing.movement.setPosition( dockingBay.dockPos.transform.position ); 
		nsThing.ctransform.rotation = dockingBay.dockPos.transform.rotation;

		// Parenting to the carrier keeps the ship moving with the carrier while it leaves the bay.
		nsThing.ctransform.parent = thing.ctransform;
		nsThing.movement.launchPoint = dockingBay.preDockPos.transform;
		nsThing.movement.shipState = Move.ShipState.Launching;

		if(nsThing.formation.position == Formation.Position.Wingleader)
		{
			// Only the wing leader updates the shared wing state.
			nsThing.flotillaWing.wingState = Move.ShipState.Launching;
		}

		if(nsThing.abilities)
		{
			nsThing.abilities.activeAbility = nsThing.flotillaWing.activeWingAbilty;
		}

		nsThing.mechanics.controlAllTurrets(true);
		nsThing.mechanics.setTrailActive(false);
	}

	[System.Serializable]
	public class CarrierGroup
	{
		public List<WingEntry> wing;
	}
	
	[System.Serializable]
	public class WingEntry
	{
		public Transform prefab;
		public GameObject realShip;
	}

	[System.Serializable]
	public class Bay
	{
		public GameObject preDockPos;
		public GameObject dockPos;

		public GameObject doorLeft;
		public GameObject doorLeftOpenPos;
		public GameObject doorLeftClosedPos;

		public GameObject doorRight;
		public GameObject doorRightOpenPos;
		public GameObject doorRightClosedPos;
		
		/// <summary>
		/// Read by Update, which only launches while this is Open; the BayAnimator passed this bay
		/// changes it.
		/// </summary>
		public State state;
		public LaunchDirection launchDirection;

		public BayAnimator bayAnimator;
		public Animation bayAnimation;

		public enum State{Closed, Closing, Opening, Open}
		public enum LaunchDirection{Up, Down, Left, Right, Forward}

		float launchTime;
	}
}
