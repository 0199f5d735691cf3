/*
 * Brings a flotilla's ships into the scene at this object through a chain of steps. setupInstances
 * gathers each live wing's ship prefabs in wing order, and only when warpInAfterdelay is set does
 * it pass startInstancingShips to FF.Time.AddTimer. From there each step hands on to the next:
 * generating the ships, grouping each wing into a pack, placing the ships, then warping them in.
 * The ships list, wingPoints and instanceCounter are shared across these steps, so setupInstances
 * must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpPoint : MonoBehaviour{

    Core core;
    List<Transform> ships = new List<Transform>();
    List<Transform> wingPoints = new List<Transform>();
    public float delay = 0f;
    public bool warpInAfterdelay = false;
    public List<AAFlotilla.FlotillaWing> wings;
    public Mechanics.Factions faction;
    Transform ctransform;
    AAFlotilla flotilla;
    int instanceCounter = 0;

    //Formation fields
    float jumpDistance = 100f;



    // Use this for initialization
    void Start () {

        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        ctransform = transform;
	
	}

    public void setupFormationPoints() {

        // Each child of Wings anchors one wing in hierarchy order, and setupPositioning places
        // wing i on child i, so there must be at least as many children as live wings.
        foreach (Transform child in ctransform.FindChild("Wings").transform) {
            wingPoints.Add(child);
        }

    }

    public void setupInstances(AAFlotilla f) {
        // An unset ctransform means Start has not run yet, so it is called here to fill core and
        // ctransform before they are used.
        if (!ctransform) Start();

        setupFormationPoints();

        flotilla = f;

        foreach(AAFlotilla.FlotillaWing wing in flotilla.flotillaWingsLive){
            foreach (AAFlotilla.FlotillaShip ship in wing.wing) {
                ships.Add(ship.ShipRealPrefab);
            }
        }
        if (warpInAfterdelay) FF.Time.AddTimer(delay, 1, startInstancingShips);

    }



    /// <summary>
    /// Fills the first entry with this prefab whose shipReal is still null. Two ships that share a
    /// prefab therefore receive successive instances: the second call skips the entry already
    /// filled.
    /// </summary>
    public void insertInstance(Transform pre, GameObject live) {

        foreach (AAFlotilla.FlotillaWing wing in flotilla.flotillaWingsLive) {
            foreach (AAFlotilla.FlotillaShip ship in wing.wing) {
                if (pre == ship.ShipRealPrefab) {
                    if(ship.shipReal!=null) continue;
                    ship.shipReal = live.transform;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Matches by live instance, so insertInstance must already have run for this object; returns
    /// null when nothing matches.
    /// </summary>
    public ObjectAttributes getAttributes(GameObject live) {
        foreach (AAFlotilla.FlotillaWing wing in flotilla.flotillaWingsLive) {
            foreach (AAFlotilla.FlotillaShip ship in wing.wing) {
                if (live == ship.shipReal.gameObject) {
                    return ship.shipAttributes;
                }
            }
        }
        return null;
    }

    public void startInstancingShips() {

        while (instanceCounter < ships.Count) {
            instanceShip();
            instanceCounter++;
        }
        FF.Time.AddTimer(1.0f, 1, setupPacks);
    
    }



    void instanceShip() {

        // Every ship appears at the jump point's own position and rotation, and setupPositioning
        // spreads them out afterwards.
        Vector3 pos = ctransform.position;
        Quaternion rot = ctransform.rotation;
        Thing t = core.generateShip(ships[instanceCounter], pos, rot, faction);
        insertInstance(ships[instanceCounter], t.gameObject);
        t.shipAttributes = getAttributes(t.gameObject);
        t.Initialise();
    }

    void setupPacks() {
        foreach (AAFlotilla.FlotillaWing w in flotilla.flotillaWingsLive) {

            List<GameObject> wingships = new List<GameObject>();
            foreach (AAFlotilla.FlotillaShip ship in w.wing) { //Setup wing
                wingships.Add(ship.shipReal.gameObject);
                Thing t = core.things[ship.shipReal.gameObject];
                t.setupFleetGridIcon(ship.shipIcon);
                t.flotillaShip = ship;
                t.flotillaWing = w;
                t.flotilla = flotilla;
            }

            GameObject pack = core.createPack(wingships);
        }

        setupPositioning();
    }

    void setupPositioning() {
        int packIndex = 1;
        float spacingPerWing = 150f;
        float fleetSpacingMultiplier = 1f;
        bool wider = true;


        Vector3 pos = new Vector3();
        int i = 0;
        foreach (AAFlotilla.FlotillaWing w in flotilla.flotillaWingsLive) {
            // The wing's first ship leads: it goes to wing point i, and its formation supplies
            // slot z-1 for ship z. For example, in a wing of 3, ship 1 takes positions[0] and ship
            // 2 takes positions[1].
            Thing t = core.things[w.wing[0].shipReal.gameObject];
            w.wing[0].shipReal.position = wingPoints[i].position;
            
            List<Vector3> positions = t.formation.createWingPositions();
            for (int z = 1; z < w.wing.Count; z++) {
                w.wing[z].shipReal.position = positions[z - 1];
            }

            i++;

        }
        
        warpInBattlegroup();

    }

    void warpInBattlegroup() {
        foreach (AAFlotilla.FlotillaWing w in flotilla.flotillaWingsLive) {
            foreach (AAFlotilla.FlotillaShip ship in w.wing) {
                Thing t = core.things[ship.shipReal.gameObject];
                // t.fx is looked up on the ship only while it is unset, and its Appear is then
                // passed to FF.Time.AddTimer with 0.2.
                if (!t.fx)
                    t.fx = t.transform.GetComponent<FX>();

                FF.Time.AddTimer(0.2f, 1, t.fx.Appear);
            }
        }
    }

    void Spawn() {

    }

}
