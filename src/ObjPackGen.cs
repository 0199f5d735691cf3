/*
 * Spawns groups of ships around this object and, three seconds later, turns each group into a wing
 * that guards it. Start fills gamePacks with ordinary packs and then any carrier packs. Update
 * waits until more than three seconds have passed and calls CreatePack once. CreatePack makes each
 * pack's slowest ship the leader, binds the other ships to it as followers, and links the leader
 * and this object as guard and guarded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjPackGen : MonoBehaviour
{
    /// <summary>
    /// Holds one list per pack, filled by the generate methods and read by CreatePack. CreatePack
    /// removes the leader from its list, so after launch each list holds only followers.
    /// </summary>
    private List<List<GameObject>> gamePacks = new List<List<GameObject>>();
	public Mechanics.Factions faction;
    public List<GameObject> LargeShips;
    public List<GameObject> SmallShips;
    public GameObject Carrier;
    public int NumberOfPacks;
    public int NumberOfCarrierPacks ;
    public int ApproxCarriersPerPack;
    public int ApproxLargeShipsPerPack;
    public int ApproxSmallShipsPerPack;

    GameObject packLeader;

    List<GameObject> tempPack;

    Core core;

    float launchTime;
    bool launched;

    float testTime;

    // Use this for initialization
    void Start()
    {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        launchTime = Time.time;
        GenerateShips(LargeShips, SmallShips, ApproxLargeShipsPerPack, ApproxSmallShipsPerPack, NumberOfPacks, faction);
        if (NumberOfCarrierPacks > 0)
        {
            GenerateSpecialShips(Carrier, LargeShips, SmallShips, ApproxCarriersPerPack, ApproxSmallShipsPerPack, NumberOfCarrierPacks, faction);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!launched)
        {
            testTime = Time.time - launchTime;

            // Pack creation waits until more than three seconds after Start, and launched makes it
            // happen only once.
            if (testTime > 3)
            {
                Debug.Log("Guarding Ships launched");
                CreatePack();
                
                launched = true;
            }
        }
    }

    public void GenerateShips(List<GameObject> largeShips,
                              List<GameObject> smallShips,
                              int largeShipsPerPack,
                              int smallShipsPerPack,
                              int numberOfPacks,
        Mechanics.Factions faction)
    {

        for (int i = 0; i < numberOfPacks; i++)
        {
            tempPack = new List<GameObject>();
            int b = 1;
            // Each pack gets its own center, a random point within 200 units of this object, and
            // its ships are lined up along x from that point.
            Vector3 center = this.transform.position + UnityEngine.Random.insideUnitSphere * 200;
            // Integer Random.Range excludes its upper bound, so the extra term is 0 or 1. It is
            // drawn again on every loop test, so a pack gets either largeShipsPerPack large ships
            // or one more.
            for (int j = 0; j < largeShipsPerPack + Random.Range(0, 2); j++)
            {
                GameObject shipCopy = largeShips[Random.Range(0, largeShips.Count)];

                GameObject go = Instantiate(shipCopy) as GameObject;
                // b keeps counting across both loops. With two large ships at +32 and +64, the
                // first small ship sits at 15 * 3 = +45.
                go.transform.position = new Vector3(center.x + (32 * b), center.y, center.z);
                // Only TCN ships are retagged and moved to the layer whose number is that enum
                // value. Ships of other factions keep the prefab's tag and layer.
                if (faction == Mechanics.Factions.TCN)
                {
                    go.tag = "TCN";
                    SetLayerRecursively(go, (int)Mechanics.Factions.TCN);
                }
                tempPack.Add(go);
                b++;
            }
            // The offset runs from -2 to 1 and is drawn again on each test. The count therefore
            // falls between smallShipsPerPack - 2 (not below zero) and smallShipsPerPack + 1.
            for (int j = 0; j < smallShipsPerPack + Random.Range(-2, 2); j++)
            {
                GameObject shipCopy = smallShips[Random.Range(0, smallShips.Count)];

                GameObject go = Instantiate(shipCopy) as GameObject;
                go.transform.position = new Vector3(center.x + (15 * b), center.y, center.z);
                if(faction == Mechanics.Factions.TCN)
                {
                    go.tag = "TCN";
                    SetLayerRecursively(go, (int)Mechanics.Factions.TCN);
                }
                    
                tempPack.Add(go);
                b++;
            }
            gamePacks.Add(tempPack);
        }
    }

    public void GenerateSpecialShips(GameObject special,
                         List<GameObject> largeShips,
                         List<GameObject> smallShips,
                         int specialsPerPack,
                         int smallShipsPerPack,
                         int numberOfPacks,
    Mechanics.Factions faction)
    {

        for (int i = 0; i < numberOfPacks; i++)
        {
            tempPack = new List<GameObject>();
            int b = 1;
            Vector3 center = this.transform.position + UnityEngine.Random.insideUnitSphere * 200;

            for (int j = 0; j < specialsPerPack; j++ )
            {
                GameObject go = Instantiate(special) as GameObject;
                go.transform.position = new Vector3(center.x + (32 * b), center.y, center.z);
                if (faction == Mechanics.Factions.TCN)
                {
                    go.tag = "TCN";
                    SetLayerRecursively(go, (int)Mechanics.Factions.TCN);
                }

                tempPack.Add(go);
                b++;
            }

            // The bound, 0 or 1, is drawn again on each test, so the test at j = 1 always fails
            // and a carrier pack gets at most one large ship.
            for (int j = 0; j < Random.Range(0, 2); j++)
            {
                GameObject shipCopy = largeShips[Random.Range(0, largeShips.Count)];

                GameObject go = Instantiate(shipCopy) as GameObject;
                go.transform.position = new Vector3(center.x + (32 * b), center.y, center.z);
                if (faction == Mechanics.Factions.TCN)
                {
                    go.tag = "TCN";
                    SetLayerRecursively(go, (int)Mechanics.Factions.TCN);
                }
                tempPack.Add(go);
                b++;
            }
            for (int j = 0; j < smallShipsPerPack + Random.Range(-2, 2); j++)
            {
                GameObject shipCopy = smallShips[Random.Range(0, smallShips.Count)];

                GameObject go = Instantiate(shipCopy) as GameObject;
                go.transform.position = new Vector3(center.x + (15 * b), center.y, center.z);
                if (faction == Mechanics.Factions.TCN)
                {
                    go.tag = "TCN";
                    SetLayerRecursively(go, (int)Mechanics.Factions.TCN);
                }

                tempPack.Add(go);
                b++;
            }
            gamePacks.Add(tempPack);
        }
    }

    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null)
            return;
        // Passing true includes inactive children. The result also contains go's own Transform, so
        // the root gets the new layer too.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    public void CreatePack()
    {
        foreach (List<GameObject> pack in gamePacks)
        {
            // Skipping empty packs stops the leader from an earlier pack from being picked again.
            if (pack.Count == 0)
                continue;

            // The slowest ship becomes leader; on a tie the first one found is kept.
            float maxSpeed = float.MaxValue;
            // Starting from float.MaxValue means the first ship's speed, if finite, always
            // replaces it, so each non-empty pack gets a leader.
            foreach (GameObject ship in pack)
            {
                if(ship.GetComponent<Thing>().shipAttributes.maxSpeed < maxSpeed)
                {
                    maxSpeed = ship.GetComponent<Thing>().shipAttributes.maxSpeed;
                    packLeader = ship;
                }
            }

            packLeader.GetComponent<Thing>().isWingLeader = true;
            // The leader leaves its list so that the loop below binds only followers to it.
            pack.Remove(packLeader);

            foreach (GameObject ship in pack)
            {
                if(packLeader != ship)
                {
                    packLeader.GetComponent<Formation>().wing.Add(ship);
                    ship.GetComponent<Formation>().wingLeader = packLeader;
                    ship.GetComponent<Move>().isFollowingWL = true;
                } 
            }

            packLeader.GetComponent<Thing>().enableWingTurrets(false);
            packLeader.GetComponent<Formation>().configWingPoints();
            packLeader.GetComponent<Mechanics>().initNPC();
            
            // The guard link is recorded on both sides: this object lists the leader in guardedBy,
            // and the leader lists this object in guarding. The leader's Move is then set to guard
            // this object.
            GetComponent<Thing>().guardedBy.Add(packLeader);
            packLeader.GetComponent<Thing>().guarding.Add(gameObject);
            packLeader.GetComponent<Move>().SetPackGuard(gameObject, Move.ShipState.Guarding);
        }
    }
}
