/*
 * Builds a flotilla of ship wings from serialized wing configs and moves it between a map
 * placeholder and spawned in-system ships. Start fetches the core objects and, unless blank is
 * set, InitFlotilla builds the live wings, the map icon and the wing grid. A chain of one-shot
 * timers then runs spawnFlotillaReal, spawnFlotillaRealWings and setupPositioning, ending with
 * EnterSystem handing the flotilla to the AI. Wings carried by a carrier start docked: they are
 * attached to the carrier's Thing and skipped wherever ships are spawned, packed at spawn or
 * positioned. destroyShip trims wings as ships die and tears the flotilla down once no wing is
 * left, while despawnFlotillaReal resets it so it can be spawned again.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class AAFlotilla : MonoBehaviour
{

	public Transform canvas;
	public Mechanics.Factions faction;
	public AACore.FlotillaState state;

    public GameObject target;
	public GameObject home;
	public Transform grid;
	public AAMiningInstallation homeMiningScript;
    public AAPlanet orbitingPlanet;
    public AAPlanet targetPlanet;
	public AAFlotilla targetShip;
	public UIFlotilla flotillaUI;
    public AATargetBox aatargetbox;
	
	public bool blank;                               // blank until we add the ships
	public bool autoPatrol = true;
    public bool randomJump;
	
	public Mechanics.Mentality mentality;

	public string flotillaSymbol;
	
	private Core bbcore;
	private AAInstallation targetScript;
	
	private Vector3 screenPoint;
	public Transform ctransform;
	private Transform ttransform;
	private Camera mainCamera;
	private AACore aacore;	
	
	private FlotillaFunction flotillaFunction;
	private float distanceToTarget;
	private float distanceToCamera;
	
	public enum FlotillaCarrierID
	{
		None = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
	}
	
	public enum FlotillaFunction
	{
		Trade = 0,
		Mine = 1,
		Fight = 2,
	}
	
	public struct FlotillaIcon
	{
		public Transform ctransform;
		public AAAstroIcon script;
		public AACore.ShipIcons core_script;
		public CanvasGroup canvas_group;
		public GameObject go;
	}
	
	[System.Serializable]
	public class FlotillaWingConfig
	{
		public AACore.WingFormation wingFormation;
		public List<FlotillaShipConfig> wing;
		public FlotillaCarrierID carriedBy;
	}
	
	[System.Serializable]
	public class FlotillaShipConfig
	{
		[Header ("Ship Type")]
		public Thing.HullShapes hullShape;
		public FlotillaCarrierID carrierID;
	}
	
	[Serializable]
	public class FlotillaWing
	{
		public int wingID;
		public AACore.WingFormation wingFormationType;
		public Transform wingFormation;
		public GameObject wingIconContainer;
		public UIPack WICScript;
		public Move.ShipState wingState = Move.ShipState.None;
		public bool autoAttack;
		public List<FlotillaShip> wing = new List<FlotillaShip>();
		public FlotillaShip homeCarrier;
		public Abilities.AbilitiesList activeWingAbilty;
		
	}
	
	[System.Serializable]
	public class FlotillaShip
	{	
		[Header ("Runtime Vars")]
		public Thing.HullShapes hullShape;
		[NonSerialized]
		public FlotillaWing wing;
		
		[Header ("Transforms")]
		public Transform ShipFakePrefab;
		public Transform shipFake;
		public Transform ShipRealPrefab;
		public Transform shipReal;
		public Transform parentTransform;

		[Header ("Attributes")]
		public ObjectAttributes shipAttributes;
		public bool isCarrier = false;

		[Header ("Icons")]
		public AACore.ShipIcons _shipIcon;
		public GameObject shipIcon;
		
		[Header ("Material Effects")]
		public AAHighlight shipFakeHighlight;

	}
	
	[System.Serializable]
	class CarrierEntry
	{
		public FlotillaCarrierID fid;
		public FlotillaShip ship;
	}
	
	/// <summary>
	/// Children of the icon's Grid transform, collected in InitFlotilla; setFlotilla switches on
	/// the first wingCount of them, one per uncarried wing.
	/// </summary>
	List<Transform> gridWingIndicators = new List<Transform>();
	
	/// <summary>
	/// Authored input that setupFlotilla sorts in place, so after init its order no longer matches
	/// the inspector order.
	/// </summary>
	public List<FlotillaWingConfig> flotillaWingsConfig = new List<FlotillaWingConfig>();
	/// <summary>
	/// Runtime wings with uncarried wings first, then carried ones; code that takes
	/// flotillaWingsLive[0].wing[0] as leader or icon source relies on that order and on the first
	/// wing having a ship.
	/// </summary>
	public List<FlotillaWing> flotillaWingsLive = new List<FlotillaWing>();
	
	/// <summary>
	/// Maps carrier IDs to carrier ships registered in setupFlotilla's first pass; getCarrierEntry
	/// returns the first match, so a duplicated ID resolves to the earliest ship.
	/// </summary>
	List<CarrierEntry> carrierEntries = new List<CarrierEntry>();
	
	private List<Transform> wingPoints = new List<Transform>();
	public List<Transform> wingFormationPoints = new List<Transform>();
	public List<Transform> shipFormationPoints = new List<Transform>();
	
	private GameObject ogo;
	private Transform ogoTransform;
	
	/// <summary>
	/// Counts only uncarried wings; it is both the index of the next free slot in
	/// wingFormationPoints and the number of grid indicators lit.
	/// </summary>
	private int wingCount;
	private bool setup;

	public int MPtarget;
	public int MPactual;

	public FlotillaIcon icon_instance;
	public AAJumpPoint.TrafficGenerator jumpPoint;

	private bool selected;
	public bool flotillaVisible = false;

	/// <summary>
	/// Real ship GameObjects added by spawnFlotillaReal; destroyShip removes entries.
	/// </summary>
	public List<GameObject> ships;
	
	/// <summary>
	/// Makes spawnFlotillaReal run once until despawnFlotillaReal clears it.
	/// </summary>
	public bool realShipsSpawned = false;
	public FlotillaShip flotillaLeader;
	
	public bool showFlotillaFake = true;
	
	/// <summary>
	/// Set at the end of setupFlotilla; Update does nothing before it.
	/// </summary>
	bool inited = false;

	// Use this for initialization
	void Start ()
	{
		// Looks the cores up by scene object name, so _AACore, _CoreScripts and UIIcons must exist
		// when this runs.
		aacore = GameObject.Find ("_AACore").GetComponent <AACore> ();
		bbcore = GameObject.Find ("_CoreScripts").GetComponent <Core> ();
		
		canvas = GameObject.Find("UIIcons").transform;
		
		aatargetbox = GetComponent <AATargetBox> ();
		
		ctransform = transform;
		mainCamera = Camera.main;
		
		// A blank flotilla stays unbuilt here until the public InitFlotilla is called on it.
		if (!blank)
		{
			InitFlotilla();
		}
	}
	
	/// <summary>
	/// Order matters: setupFlotilla creates icon_instance, whose Grid child is read next, and fills
	/// wingCount for setFlotilla; the 0.5 s one-shot timer then starts the real-ship spawn chain.
	/// </summary>
	public void InitFlotilla()
	{
		
		setupFlotilla();
		
		grid = icon_instance.ctransform.FindChild("Grid");
		
		foreach (Transform t in grid)
		{
			gridWingIndicators.Add(t);
			// Every indicator starts hidden; setFlotilla re-enables one per uncarried wing.
			t.active = false;
		}
		
		setColour();
		setFlotilla(wingCount);
		
		FF.Time.AddTimer(0.5f,1,spawnFlotillaReal);
	}
	
	private void addCarrierEntry(FlotillaCarrierID fi, FlotillaShip fs)
	{
		CarrierEntry ce = new CarrierEntry();
		ce.fid = fi;
		ce.ship = fs;
		carrierEntries.Add(ce);
	}
	
	/// <summary>
	/// Linear search that returns null when no carrier registered that ID.
	/// </summary>
	FlotillaShip getCarrierEntry(FlotillaCarrierID fi)
	{
		foreach (CarrierEntry ce in carrierEntries)
		{
			if (ce.fid == fi)
			{
				return ce.ship;
			}
		}
		
		return null;
	}
	
	void setupFlotilla ()
	{
			
		// Runs Start when ctransform is still unset, so aacore, bbcore and the canvas are
		// available below.
		if (!ctransform)
		{
			Start ();
		}

		// get our formation points first
		Transform wings = ctransform.FindChild ("Wings");
		// Wing slots are the children of Wings in hierarchy order; uncarried wings claim them by
		// index, so there must be at least as many slots as uncarried wings.
		foreach (Transform ft in wings)
		{
			wingFormationPoints.Add(ft);
		}

		// sort our ships smallest to largest
		foreach(FlotillaWingConfig fwc in flotillaWingsConfig)
		{
			// CompareFSC orders ships by descending baseMP, so wing[0] ends up as the ship with
			// the highest baseMP and later acts as wing leader.
			fwc.wing.Sort(CompareFSC);
		}

		// sort our wings largest to smallest
		flotillaWingsConfig.Sort(CompareFWC);
		
		// first, we set up every wing that is not carried
		foreach(FlotillaWingConfig fwc in flotillaWingsConfig)
		{
			// First pass: carried wings wait so that every carrier ship is registered before they
			// look one up.
			if (fwc.carriedBy != AAFlotilla.FlotillaCarrierID.None)
			{
				continue;
			}

			// setup wing data structure
			FlotillaWing fw = new FlotillaWing();
			
			// get wing formation transform
			Transform tw = this.wingFormationPoints[wingCount];
			
			// The formation prefab is spawned from the AAUtility pool at the slot and parented to
			// it, so it follows the flotilla's Wings child.
			Transform originalwingFormation = aacore.getWingFormationPrefab (fwc.wingFormation);
			
			Transform newwingFormation = PathologicalGames.PoolManager.Pools["AAUtility"].Spawn(originalwingFormation,tw.position,tw.rotation);
			
			fw.wingFormation = newwingFormation;
			fw.wingFormationType = fwc.wingFormation;
			fw.wingState = Move.ShipState.None;
			newwingFormation.parent = tw;
			
			// mining flotilla
			if (mentality == Mechanics.Mentality.Mining)
			{
				fw.activeWingAbilty = Abilities.AbilitiesList.Mining;
			}
			
			List<Transform> formationPoints = new List<Transform>();
			
			// The spawned formation's children become per-ship anchor points, in hierarchy order.
			foreach (Transform t in newwingFormation)
			{
				formationPoints.Add(t);
			}
			
			int count = 0;
			
			// setup ships in FlotillaWingData
			foreach (FlotillaShipConfig swc in fwc.wing)
			{
				// Ships take anchors by sorted position: ship 0 gets child 0, ship 1 child 1, and
				// so on; a wing with more ships than formation children throws.
				FlotillaShip fs = aacore.getShipConfig(swc.hullShape);
				// A ship with a carrier ID is flagged and registered so a carried wing whose
				// carriedBy matches can find it in the second pass.
				if (swc.carrierID != AAFlotilla.FlotillaCarrierID.None)
				{
					fs.isCarrier = true;
					addCarrierEntry(swc.carrierID,fs);

				}
				fs.wing = fw;
				fs.parentTransform = formationPoints[count];
				
				fw.wing.Add (fs);
				count++;
			}
			
			// wingCount rises only here, so carried wings neither take a slot nor light a grid
			// indicator.
			wingCount++;
			
			// add to flotilla
			flotillaWingsLive.Add(fw);
		}
		
		// next, setup every carrie'd wing
		foreach(FlotillaWingConfig fwc in flotillaWingsConfig)
		{
			if (fwc.carriedBy == AAFlotilla.FlotillaCarrierID.None)
			{
				continue;
			}

			FlotillaWing fw = new FlotillaWing();
			// Carried wings start Docked with no formation transform, and their ships get no
			// parentTransform or wing link; the spawn and positioning steps skip any wing with a
			// homeCarrier.
			FlotillaShip fcarrier = getCarrierEntry (fwc.carriedBy);

			fw.wingState = Move.ShipState.Docked;
			fw.homeCarrier = fcarrier;

			// mining flotilla
			if (mentality == Mechanics.Mentality.Mining)
			{
				fw.activeWingAbilty = Abilities.AbilitiesList.Mining;
			}
			
			// setup ships in FlotillaWingData
			foreach (FlotillaShipConfig swc in fwc.wing)
			{
				FlotillaShip fs = aacore.getShipConfig(swc.hullShape);
				
				fw.wing.Add (fs);
			}

			// add to flotilla
			flotillaWingsLive.Add(fw);	
		}

		// Icons are built only once flotillaWingsLive is complete, since the flotilla icon type
		// comes from its first ship and player wing rows are made for every wing.
		setupFlotillaIcons();
		
		inited = true;
	}

	/// <summary>
	/// Returns 1 when lhs has the smaller baseMP, so List.Sort puts higher baseMP first: 30, 10, 20
	/// sorts to 30, 20, 10. List.Sort is not stable, so equal values may swap.
	/// </summary>
	int CompareFSC(FlotillaShipConfig lhs, FlotillaShipConfig rhs)
	{

		ObjectAttributes lattrib = aacore.getShipAttributes (lhs.hullShape);
		ObjectAttributes rattrib = aacore.getShipAttributes (rhs.hullShape);

		if (lattrib.baseMP == rattrib.baseMP) return 0;
		if (lattrib.baseMP < rattrib.baseMP) return 1;
		if (lattrib.baseMP > rattrib.baseMP) return -1;
		return 0;
	}
	
	/// <summary>
	/// Ranks wings by the summed baseMP of their ships, highest first: a wing of 10 + 15 = 25 goes
	/// ahead of a single-ship wing of 20. Sums are recomputed on every comparison.
	/// </summary>
	int CompareFWC(FlotillaWingConfig lhs, FlotillaWingConfig rhs)
	{
		float lMP = 0.0f;
		float rMP = 0.0f;
		
		// find out MP of lhs
		foreach (FlotillaShipConfig fsc in lhs.wing)
		{
			ObjectAttributes lattrib = aacore.getShipAttributes (fsc.hullShape);
			lMP += lattrib.baseMP;
		}
		
		// find out MP of rhs
		foreach (FlotillaShipConfig fsc in rhs.wing)
		{
			ObjectAttributes rattrib = aacore.getShipAttributes (fsc.hullShape);
			rMP += rattrib.baseMP;
		}	
		
		if (lMP == rMP) return 0;
		if (lMP < rMP) return 1;
		if (lMP > rMP) return -1;
		return 0;
	}
	
	/// <summary>
	/// The icon type comes from the first ship of the first live wing, which after sorting is the
	/// top-baseMP ship of the heaviest uncarried wing, so one uncarried wing with a ship must
	/// exist. The icon is parented to the UIIcons canvas and registered with aacore.
	/// </summary>
	public void setupFlotillaIcons()
	{
		// set core script
		icon_instance.core_script = flotillaWingsLive[0].wing[0]._shipIcon;
	
		icon_instance.go = Instantiate(aacore.getFlotillaIcon(icon_instance.core_script)) as GameObject;
		icon_instance.script = icon_instance.go.GetComponent<AAAstroIcon>();
		icon_instance.canvas_group = icon_instance.go.GetComponent<CanvasGroup>();
		icon_instance.ctransform = icon_instance.go.transform;
		icon_instance.script.flotilla = this;
		
		icon_instance.ctransform.parent = canvas;

		aacore.flotillaIconScripts.Add(icon_instance.script);
		
		// we dont bother making the player related things for any other faction
		if (faction == Mechanics.Factions.Player)
		{
			foreach (FlotillaWing fwl in flotillaWingsLive)
			{
				setupWingContainer(fwl);
			}
			
			// get the symbol
			foreach (AAPlayer.FlotillaIcons fi in aacore.player.UIIcons)
			{
				// Claims the first player icon slot with no flotilla bound, takes its text as this
				// flotilla's symbol and binds it; the break stops at one slot, and if all are
				// taken no symbol is set.
				if (!fi.script.flotilla)
				{	
					fi.flotillaSymbol = fi.script.getText();
					flotillaSymbol = fi.flotillaSymbol;
					
					fi.script.setupFlotillaIcon (this);
					
					if (faction == Mechanics.Factions.Player)
					{
						icon_instance.script.setupIcon(fi.flotillaSymbol);
					}
					else
					{
						icon_instance.script.setupIcon("?");
					}
					
					break;
				}
				
			}
		}

	
	}
	
	/// <summary>
	/// Creates the wing's UI row and ship icons only when missing, so sortWing can call it again
	/// after a loss just to refresh the row; the faction's pack grid is then re-sorted with
	/// SortChildren.
	/// </summary>
	void setupWingContainer (FlotillaWing fwl)
	{	
		if (!fwl.wingIconContainer)
		{
			fwl.wingIconContainer = Instantiate (bbcore._WingUIRow) as GameObject;
			fwl.WICScript = fwl.wingIconContainer.GetComponent <UIPack> ();
			// The Contains check keeps aacore.allWingContainers free of duplicates.
			if (!aacore.allWingContainers.Contains (fwl.wingIconContainer))
			{
				aacore.allWingContainers.Add(fwl.wingIconContainer);
			}
			
			if (fwl.homeCarrier != null)
			{
				// A carried wing whose lead ship has no real instance shows the Docked icon.
				if (fwl.wing[0].shipReal == null)
				{
					fwl.WICScript.setIcon (CoreUX.IconTypes.Docked, true);
				}
			}
		}
		
		// create all the icons
		foreach (FlotillaShip fsl in fwl.wing)
		{	
			if (!fsl.shipIcon)
			{
				fsl.shipIcon = (GameObject)Instantiate (aacore.getShipIcon (fsl._shipIcon));
				fsl.shipIcon.GetComponent<UIFleetIcon> ().setColour ((Color)aacore.getColour (faction));
			}
		}

		// once we have setup everything...make the wing container icon
		fwl.wingIconContainer.GetComponent<UIPack> ().setupWingContainerIcon (fwl, faction);
		
		Transform t = bbcore.getPackGrid (faction).transform;
		t.SortChildren();
	}

	/// <summary>
	/// Needs fs.shipReal set. Loops run over ToArray copies so wings and ships can be removed from
	/// the live lists without breaking the enumerators.
	/// </summary>
	public void destroyShip (FlotillaShip fs)
	{
		ships.Remove(fs.shipReal.gameObject);

		// remove from the wing
		foreach (FlotillaWing fw in flotillaWingsLive.ToArray())
		{
			int counter = 0;
			foreach (FlotillaShip f in fw.wing.ToArray())
			{
				if (fs == f)
				{
					if (fs.shipIcon)
					{
						DestroyObject(fs.shipIcon);
					}
					
					fw.wing.Remove(fs);
					
					// An emptied wing is dropped; for the player its UI row is first hidden,
					// unregistered and destroyed.
					if (fw.wing.Count == 0)
					{
						// if player
						if (faction == Mechanics.Factions.Player)
						{
							fw.wingIconContainer.active = false;
							aacore.allWingContainers.Remove(fw.wingIconContainer);
							DestroyObject (fw.wingIconContainer);
						}
						
						flotillaWingsLive.Remove(fw);	
					}
					
					// the wing still has ships left
					else
					{
						if (faction == Mechanics.Factions.Player)
						{
							// counter counts the ships visited in this wing, so its first ship is
							// the wing leader.
							if (counter == 0)
							{
								F3DAudioController.instance.WingleaderDestroyed();
							}
							
							else
							{
								F3DAudioController.instance.WingmanDestroyed();
							}
						}
						
						// Survivors are re-packed so the wing gets a fresh pack leader.
						sortWing (fw);
					}
				}
				counter++;
			}
		}
		
		// Losing the last wing ends in destroyFlotilla, which destroys this GameObject.
		if (flotillaWingsLive.Count == 0)
		{
			destroyFlotilla();
		}
		
	}
	
	/// <summary>
	/// Builds a new pack from the wing's real ships and passes its leader to the AI through
	/// EnteredSystem; with no real ships it returns before any pack is made.
	/// </summary>
	public void sortWing (FlotillaWing wing, bool reactivateAI = false)
	{
		List<GameObject> packShips = new List<GameObject>();
		
		foreach (FlotillaShip fs in wing.wing)
		{
			// A docked ship has no real instance; its carrier packs it when it launches.
			if (fs.shipReal != null) packShips.Add (fs.shipReal.gameObject);
		}
		
		if (packShips.Count == 0) return;
		
		GameObject packLeader = bbcore.createPack(packShips);
		
		Debug.Log ("Sorted wing: "+packLeader);
		
		if (faction == Mechanics.Factions.Player)
		{
			// Only player wings have a WICScript, because setupWingContainer runs only for the
			// player faction.
			wing.WICScript.ship = packLeader;
			setupWingContainer(wing);
		}

		bbcore.ai.EnteredSystem(packLeader);
	}

	public void addToWing (FlotillaShip wingLeader, FlotillaShip ship)
	{

	}
	
	/// <summary>
	/// PoolManager calls this when the instance is spawned from a pool; clearing jumpPoint means
	/// destroyFlotilla only decrements a jump point assigned after this spawn.
	/// </summary>
	public void OnSpawned ()
	{
		jumpPoint = null;
	}
	
	/// <summary>
	/// Decrements the jump point's flotilla count, leaves the orbiting planet's list and frees the
	/// UI icon before destroying the map icon and this GameObject; orbitingPlanet must be set.
	/// </summary>
	public void destroyFlotilla ()
	{
		if (jumpPoint != null)
		{
			jumpPoint.curNumberOfFlotillas--;
		}
		
		orbitingPlanet.removeFromFlotillaList(this);
		
		if (flotillaUI != null)
		{
			flotillaUI.freeFlotillaIcon();
		}
		
		//destroy flotilla icons
		DestroyObject (icon_instance.go);

		DestroyObject (ctransform.gameObject);
	}
	
	/// <summary>
	/// Matches by the real ship's transform across all live wings and returns null when nothing
	/// matches.
	/// </summary>
	public GameObject getShipIcon (Transform t)
	{
		foreach (FlotillaWing fwl in flotillaWingsLive)
		{
			foreach (FlotillaShip fsl in fwl.wing)
			{
				if (fsl.shipReal == t)
				{
					return fsl.shipIcon;
					
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Pushes the selection flag to the map icon and to every existing fake-model highlight.
	/// </summary>
	public void highlightFlotilla (bool b)
	{
		selected = b;

		icon_instance.script.selected = b;
		
		foreach (FlotillaWing fwl in flotillaWingsLive)
		{
			foreach (FlotillaShip fsl in fwl.wing)
			{
				if (fsl.shipFakeHighlight)
				{
					fsl.shipFakeHighlight.selected = b;
				}			
			}
			
		}
		
	}

	/// <summary>
	/// Makes this flotilla aacore's current target with only its map icon selected.
	/// </summary>
	public void selectFlotilla (bool selectAll = true)
	{
		aacore.shipTargetScript = this;
		aacore.deselectAllFlotillaIcons();
		icon_instance.script.selected = true;
		
		// put things in place
		if (faction == Mechanics.Factions.Player)
		{
			Core.instance.flotilla.deselectAllFlotillaUIIcons();
			
			flotillaUI.enabled.active = true;
			
			// Detaching every wing row and re-parenting only this flotilla's rows leaves the pack
			// grid showing just this flotilla's wings.
			foreach (GameObject r in aacore.allWingContainers)
			{
				r.transform.SetParent(null);
			}
			
			foreach (FlotillaWing f in flotillaWingsLive)
			{
				f.wingIconContainer.transform.SetParent(bbcore.getPackGrid(faction).transform);
			}
			
			if (selectAll)
			{
				bbSelectFlotilla();
			}
		}
	}
	
	public void EnterSystem ()
	{
		bbcore.ai.EnteredSystemFlotilla(this);
	}
	
	public void setTargetFlotilla (AAFlotilla f)
	{
		// Engages only when both flotillas orbit the same planet; the order goes leader ship to
		// leader ship, so both need spawned real leaders.
		if (f.orbitingPlanet == orbitingPlanet)
		{
			Debug.Log ("Target set for " + this);
			
			bbcore.things[flotillaLeader.shipReal.gameObject].mechanics.engageTarget(f.flotillaLeader.shipReal.gameObject);
		}
	}

	/// <summary>
	/// Spawns an inactive placeholder from the AAShips pool at each uncarried ship's anchor and
	/// dims the map icon to 0.2 alpha.
	/// </summary>
	void spawnFlotillaFake ()
	{	
		foreach (FlotillaWing f in flotillaWingsLive)
		{
			if (f.homeCarrier != null)
			{
				continue;
			}
			
			foreach (FlotillaShip fs in f.wing)
			{
				fs.shipFake = PoolManager.Pools["AAShips"].Spawn (fs.ShipFakePrefab,fs.parentTransform.position,fs.parentTransform.rotation);
				fs.shipFake.active = false;
			}
		}
		
		icon_instance.canvas_group.alpha = 0.2f;
	}

	public void spawnFlotillaReal ()
	{
		
		if (realShipsSpawned)
		{
			return;
		}
		realShipsSpawned = true;
		
		// Drops the selection if this flotilla held it; spawnFlotillaRealWings re-selects only if
		// it became the target again during the 0.2 s gap.
		if (aacore.shipTargetScript == this)
		{
			aacore.shipTargetScript = null;
		}
		
		showFlotillaFake = false;
		
		bbcore.orders.activeOrderInstruction = ABCoreOrders.ActiveOrderInstruction.None;
		
		foreach (FlotillaWing f in flotillaWingsLive)
		{	
			if (f.homeCarrier != null)
			{
				continue;
			}			
			foreach (FlotillaShip fs in f.wing)
			{
				Thing newThing = bbcore.generateShip(fs.ShipRealPrefab,fs.parentTransform.position, fs.parentTransform.rotation,faction);
				ships.Add(newThing.gameObject);
				
				// these are unique to the ship, so give here
				newThing.shipAttributes = fs.shipAttributes;
				newThing.Initialise();
				
				fs.shipReal = newThing.ctransform;
				
				// if it's a carrier, it needs to NOT have it's parent ship icon under it.
				if (fs.isCarrier)
				{
					// Clearing first leaves the carrier's list holding only the carried wings
					// added in the next loop.
					newThing.carrier.wings.Clear();
				}
			}
			
		}

		// now do carriers..yea, that's awkward
		foreach (FlotillaWing f in flotillaWingsLive)
		{	
			// Runs after every uncarried ship exists, because a carried wing's homeCarrier needs a
			// real ship to find its Thing.
			if (f.homeCarrier != null)
			{
				Thing newThing = bbcore.things[f.homeCarrier.shipReal.gameObject];
				newThing.carrier.wings.Add(f);
			}
		}
		
		// Packing continues 0.2 s later in spawnFlotillaRealWings.
		FF.Time.AddTimer(0.2f,1,spawnFlotillaRealWings);
	}
	
	// command to getselected
	public void bbSelectFlotilla ()
	{
		bbcore.orders.clearSelectedShips(false);	// false so it doesn't deselect flot icons
		
		// Puts the flotilla leader in the orders panel, then adds the lead ship of every other
		// uncarried wing, so each wing is selected through its leader.
		bbcore.orders.updatePanel (flotillaLeader.shipReal.gameObject);
			
		foreach(FlotillaWing f in flotillaWingsLive)
		{
			if (f.wing[0] != flotillaLeader)
			{
				if (f.homeCarrier == null)
				{
					bbcore.orders.addSelectedShip (f.wing[0].shipReal.gameObject);
				}
			}
		
		}
	}
	
	/// <summary>
	/// Links each real ship's Thing to its FlotillaShip, wing and this flotilla, with inSimulation
	/// off and shipState Invisible; setupPositioning later schedules fx.Appear for each ship.
	/// </summary>
	void spawnFlotillaRealWings ()
	{	
		foreach (FlotillaWing f in flotillaWingsLive)
		{	
			if (f.homeCarrier != null)
			{
				continue;
			}		
			// create the pack for this wing
			List<GameObject> packShips = new List<GameObject>();
			
			foreach (FlotillaShip fs in f.wing)
			{
				packShips.Add (fs.shipReal.gameObject);
				
				Thing t = bbcore.things[fs.shipReal.gameObject];
				t.setupFleetGridIcon(fs.shipIcon);
				t.flotillaShip = fs;
				t.tacticalIcon.ship = fs;
				t.flotillaWing = f;
				t.flotilla = this;
				t.agent.inSimulation = false;
				
				t.mechanics.mentality = mentality;
				t.movement.autoAttack = f.autoAttack;	
				
				// set fx as invisible
				t.movement.shipState = Move.ShipState.Invisible;
				
				t.targetbox.drawHeightIndicator();
				
			}
			
			// output from createPack and set values accordingly
			GameObject packLeader = bbcore.createPack(packShips);
			
			if (f.WICScript)
			{
				f.WICScript.ship = packLeader;
				
				foreach (FlotillaShip fs in f.wing)
				{
					Thing t = bbcore.things[fs.shipReal.gameObject];
					t.wingIconContainer = f.WICScript;
				}
			}
		}
		
		// Leader setup needs the real ships linked above; positioning follows 0.2 s later.
		setupRealFlotillaLeader();
		
		FF.Time.AddTimer(0.2f,1,setupPositioning);
		
		// reselect flot if it was selected
		if (aacore.shipTargetScript == this)
		{
			bbSelectFlotilla();
		}
	}

	/// <summary>
	/// The leader is the first ship of the first live wing. Its formation receives the Wings slots
	/// as wing positions and the other uncarried wing leaders as followers, each of which gets this
	/// leader as its flotillaLeader.
	/// </summary>
	public void setupRealFlotillaLeader ()
	{	
		// set flotilla leader for this particular flotilla!
		flotillaLeader = flotillaWingsLive[0].wing[0];
		Thing ts = bbcore.things[flotillaLeader.shipReal.gameObject];
		
		// set again on each loss and re-spawn, so cleared first
		ts.formation.wingPositions.Clear();
		foreach(Transform tt in wingFormationPoints)
		{
			ts.formation.wingPositions.Add(tt.gameObject);
		}
		
		// in the case of re-spawning
		ts.formation.flotilla.Clear();
		
		foreach (FlotillaWing f in flotillaWingsLive)
		{	
			if (f.homeCarrier != null)
			{
				continue;
			}	
			// set other leaders to follow
			if (f.wing[0] != flotillaLeader)
			{
				bbcore.things[f.wing[0].shipReal.gameObject].formation.flotillaLeader = flotillaLeader.shipReal.gameObject;
				ts.formation.flotilla.Add (f.wing[0].shipReal.gameObject);
			}
		}
		
		// Parenting to the leader ship keeps this transform, and the Wings slots under it, moving
		// with the leader; despawnFlotillaReal detaches it again.
		ctransform.parent = flotillaLeader.shipReal;
		ctransform.position = flotillaLeader.shipReal.position;
	}
	
	/// <summary>
	/// Asks the Thing of every carrier ship in every live wing to launch; carriers need real ships.
	/// </summary>
	public void launchAll ()
	{
		// launch all in carriers
		foreach (FlotillaWing f in flotillaWingsLive)
		{
			foreach (FlotillaShip fs in f.wing)
			{
				if (fs.isCarrier)
				{
					bbcore.things[fs.shipReal.gameObject].carrier.launchAll();	
				}
			}
		}
	}
	
	/// <summary>
	/// Without randomJump a wing leader goes to its formation's first child and ship a &gt; 0 to
	/// createWingPositions entry a - 1, so a 3-ship wing uses child 0, pos[0] and pos[1]; with
	/// randomJump each ship lands within 15 units of this transform, which sits on the flotilla
	/// leader.
	/// </summary>
	void setupPositioning ()
	{
		spawnFlotillaFake();
		
		foreach (FlotillaWing f in flotillaWingsLive)
		{
			if (f.homeCarrier != null)
			{
				continue;
			}
			
			Thing t = bbcore.things[f.wing[0].shipReal.gameObject];
			
			List<Vector3> pos = t.formation.createWingPositions ();
			
			for (int a = 0; a < f.wing.Count; a++)
			{
				
				float additionalRadi = UnityEngine.Random.Range(1f,3f);
				
				if (!randomJump)
				{
					if (a > 0)
					{
						additionalRadi = UnityEngine.Random.Range(4f,10f);
						// Needs createWingPositions to return at least wing.Count - 1 positions.
						bbcore.things[f.wing[a].shipReal.gameObject].ctransform.position = pos[a-1];
						
						bbcore.things[f.wing[a].shipReal.gameObject].movement.isFollowingWL = false;
					}
					// let wings set the pos!
					else
					{
						bbcore.things[f.wing[a].shipReal.gameObject].ctransform.position = f.wingFormation.GetChild(0).position;
					}
				}
				
				else
				{
					if (a > 0)
					{
						additionalRadi = UnityEngine.Random.Range(4f,10f);
					}
					bbcore.things[f.wing[a].shipReal.gameObject].ctransform.position = ctransform.position + (UnityEngine.Random.insideUnitSphere*15);
				}
				
				// Each ship's Appear effect fires 0.5 s later, before EnterSystem at 1.0 s.
				FF.Time.AddTimer(0.5f,1,bbcore.things[f.wing[a].shipReal.gameObject].fx.Appear);
			}
		}
		
		// wings only begin entering system AFTER the parent places them, now add half a second for the visual fx    
		FF.Time.AddTimer(1.0f,1,EnterSystem);
	}

	/// <summary>
	/// Returns one placeholder to the AAShips pool it came from.
	/// </summary>
	public void despawnFakeShip (FlotillaShip fs)
	{
		PoolManager.Pools["AAShips"].Despawn(fs.shipFake);
	}
	
	/// <summary>
	/// Skips carried wings exactly as spawnFlotillaFake does, so only spawned placeholders are
	/// returned.
	/// </summary>
	public void despawnFlotillaFake ()
	{
		flotillaVisible = false;
		
		foreach (FlotillaWing f in flotillaWingsLive)
		{
			if (f.homeCarrier != null)
			{
				continue;
			}
			
			foreach (FlotillaShip fs in f.wing)
			{
				PathologicalGames.PoolManager.Pools["AAShips"].Despawn(fs.shipFake);
			}
		}
	}

	/// <summary>
	/// Tints every grid indicator image with the faction colour; needs grid, which InitFlotilla
	/// assigns just before calling this.
	/// </summary>
	void setColour ()
	{
		Color c = (Color)aacore.getColour(faction);
		
		icon_instance.script.setColour(false);
		
		foreach(Transform t in grid)
		{
			t.GetComponent<Image>().color = c;
		}
	}
	// Update is called once per frame
	void Update ()
	{
		
		if (!inited)
		{
			return;
		}
		
	}
	
	/// <summary>
	/// Turns on the first no indicators; InitFlotilla passes wingCount, so two uncarried wings
	/// light indicators 0 and 1, and no above the indicator count throws.
	/// </summary>
	public void setFlotilla (int no)
	{
		for (int a = 0; a < no; a++)
		{
			gridWingIndicators[a].active = true;
		}
	}
	/// <summary>
	/// Despawns each real ship through its mechanics, marks the flotilla Stopped and resets the
	/// flags so spawnFlotillaReal can run again; detaching keeps this object out of the leader
	/// ship's hierarchy.
	/// </summary>
	public void despawnFlotillaReal ()
	{
		foreach (FlotillaWing f in flotillaWingsLive)
		{
			foreach (FlotillaShip fs in f.wing)
			{
				if (fs.shipReal != null)
				{
					bbcore.things[fs.shipReal.gameObject].mechanics.despawnShip();
				}
			}
		}
		
		state = AACore.FlotillaState.Stopped;
		
		realShipsSpawned = false;
		showFlotillaFake = true;
		
		ctransform.parent = null;
	}
}
