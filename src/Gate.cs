/*
 * Spawns packs of ships at start, keeps them hidden as docked wings, and releases them one ship at
 * a time through a tweened event horizon. Start runs one generateShips coroutine per pack, and
 * each one builds a wing through Core and queues its leader in dockedWingLeaders. Update moves
 * docked leaders into launchList through addToLaunch and opens the horizon. It launches one queued
 * ship per launchDelay and closes the horizon once the queue empties. A wing set as
 * dockingWingLeader is steered from preDockPos to dockPos and docked again on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class Gate : MonoBehaviour {
    public Transform EventHorizon;
    public Transform c_transform;
    public List<GameObject> dockedWingLeaders;
    public GameObject preDockPos;
    public GameObject dockPos;
    public GameObject preLaunchPos;
    public GameObject launchPos;
    public GameObject dockingWingLeader;
    public GameObject launchingWingLeader;
    Core core;
    Thing thing;
    public List<Transform> shipPrefabs;
    public List<Transform> escortPrefabs;
    public List<GameObject> launchList;
    float launchTime;
    public float launchDelay;
    public Mechanics.Mentality mentality;
    public int packs;
    public int largePerPack;
    public int smallPerPack;
    public int wingsLaunched;
    bool isOpen;
    bool launched;
    float testTime;

    /// <summary>
    /// Each rotation setter rebuilds the quaternion from the current Euler angles with one axis
    /// replaced, so values read back come from Unity's Euler conversion.
    /// </summary>
    public float rotationX {
        get {
            return c_transform.localRotation.eulerAngles.x;
        }
        set {
            Vector3 e = c_transform.localRotation.eulerAngles;
            e.Set(value, e.y, e.z);
            c_transform.localRotation = Quaternion.Euler(e);
        }
    }

    public float rotationY {
        get {
            return c_transform.localRotation.eulerAngles.y;
        }
        set {
            Vector3 e = c_transform.localRotation.eulerAngles;
            e.Set(e.x, value, e.z);
            c_transform.localRotation = Quaternion.Euler(e);
        }
    }

    public float width {
        get {
            return EventHorizon.transform.localScale.x;
        }
        set {
            EventHorizon.transform.localScale = new Vector3(value, EventHorizon.transform.localScale.y, EventHorizon.transform.localScale.z);
        }
    }

    public float height {
        get {
            return EventHorizon.transform.localScale.y;
        }
        set {
            EventHorizon.transform.localScale = new Vector3(EventHorizon.transform.localScale.x, value, EventHorizon.transform.localScale.z);
        }
    }

    public float depth {
        get {
            return EventHorizon.transform.localScale.x;
        }
        set {
            // Sets both x and z scale, so tweening depth also changes width, and the getter
            // reports the x scale.
            EventHorizon.transform.localScale = new Vector3(value, EventHorizon.transform.localScale.y, value);
        }
    }

    void Start() {
        c_transform = transform;
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        thing = GetComponent<Thing>();
        launchTime = Time.time;
        // One coroutine per pack, so packs = 3 produces three separate wings.
        for (var i = 0; i < packs; i++) {
            StartCoroutine("generateShips");
        }
    }

    void Update() {
        if (dockingWingLeader != null) {
            float distancePreDock = Vector3.Distance(dockingWingLeader.transform.position, preDockPos.transform.position);
            float distanceDock = Vector3.Distance(dockingWingLeader.transform.position, dockPos.transform.position);
            // Within 11 units of preDockPos the leader is retargeted to dockPos in Docking state;
            // both distance checks run in the same frame.
            if (distancePreDock < 11) {
                dockingWingLeader.GetComponent<Move>().movePoint = dockPos.transform.position;
                dockingWingLeader.GetComponent<Move>().shipState = Move.ShipState.Docking;
            }
            if (distanceDock < 11) {
                setWingDocked(dockingWingLeader, true);
                dockedWingLeaders.Add(dockingWingLeader);
                // Clearing the field ends docking tracking, and the wing now waits in
                // dockedWingLeaders to launch again.
                dockingWingLeader = null;
            }
        }
        if (launchList.Count > 0) {
            // Pops the queue head at most once per frame and only after launchDelay seconds since
            // the last launch, so with launchDelay 0.5 ships leave at least 0.5 s apart.
            if (Time.time - launchTime > launchDelay) {
                GameObject selectedShip = launchList[0];
                launchShip(selectedShip);
                launchList.Remove(selectedShip);
                launchTime = Time.time;
            }
        }
        // isOpen ensures CloseEV starts once when the queue empties instead of every frame.
        if (launchList.Count == 0 && isOpen) {
            StartCoroutine("CloseEV");
            isOpen = false;
        }
        // Each frame with a docked leader moves one wing into the launch queue, opening the
        // horizon only if it is closed.
        if (dockedWingLeaders.Count > 0) {
            if (!isOpen) {
                StartCoroutine("OpenEV");
            }
            isOpen = true;
            addToLaunch(dockedWingLeaders[0]);
        }
    }

    IEnumerator OpenEV() {
        // The coroutine only starts a 0.5 s tween of the height and depth properties to 50 and
        // ends on the next frame.
        HOTween.To(this, 0.5f, new TweenParms().Prop("height", 50f).Prop("depth", 50f).Ease(EaseType.EaseInOutSine));
        yield return null;
    }

    IEnumerator CloseEV() {
        HOTween.To(this, 0.7f, new TweenParms().Prop("height", 0).Prop("depth", 0).Ease(EaseType.EaseInOutSine));
        yield return null;
    }

    IEnumerator generateShips() {
        // Large ships and escorts spawn at the gate's position and rotation with the gate's
        // faction, then wait 0.3 s before being configured through core.things.
        var ships = core.generateShips(shipPrefabs, largePerPack, transform.position, transform.rotation, thing.faction);
        ships.AddRange(core.generateShips(escortPrefabs, smallPerPack, transform.position, transform.rotation, thing.faction));
        yield return new WaitForSeconds(0.3f);
        foreach (var ship in ships) {
            core.things[ship].formation.homeCarrier = gameObject;
            core.things[ship].mechanics.setShipVisible(false);
            core.things[ship].mechanics.mentality = mentality;
        }
        // The leader returned by createPack is hidden as docked and queued, so Update launches it
        // later.
        var wingLeader = core.createPack(ships);
        core.setupNewPackIcon(wingLeader);
        dockedWingLeaders.Add(wingLeader);
        setWingDocked(wingLeader, true);
    }

    public static void SetLayerRecursively(GameObject go, int layerNumber) {
        if (go == null) {
            return;
        }

        // The true argument includes inactive children, and the root's own Transform is in the
        // result, so the root is relabelled too.
        foreach (var trans in go.GetComponentsInChildren<Transform>(true)) {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// isDock only controls visibility, targetbox, icon and trail; the Docked state, disabled agent
    /// and copied gate rotation apply for either value.
    /// </summary>
    void setWingDocked(GameObject wingLeader, bool isDock) {
        foreach (var wingMan in wingLeader.GetComponent<Formation>().wing) {
            Thing t = core.things[wingMan];
            t.mechanics.setShipVisible(!isDock);
            t.movement.shipState = Move.ShipState.Docked;
            t.targetbox.visible = !isDock;
            t.ctransform.rotation = thing.ctransform.rotation;
            t.agent.enabled = false;
            t.tacticalIcon.setVisible(!isDock);
            if (wingMan.GetComponent<TrailRenderer>()) {
                wingMan.GetComponent<TrailRenderer>().enabled = isDock;
            }
        }
        Thing leader = core.things[wingLeader];
        leader.mechanics.setShipVisible(!isDock);
        leader.movement.shipState = Move.ShipState.Docked;
        leader.transform.rotation = thing.ctransform.rotation;
        leader.agent.enabled = false;
        leader.targetbox.visible = !isDock;
        leader.tacticalIcon.setVisible(!isDock);
        if (wingLeader.GetComponent<TrailRenderer>()) {
            wingLeader.GetComponent<TrailRenderer>().enabled = isDock;
        }
    }

    public void addToLaunch(GameObject selectedWingLeader) {
        if (selectedWingLeader == null) {
            return;
        }
        // wingsLaunched counts and removes the leader even when it is not Docked, in which case
        // nothing is queued.
        wingsLaunched++;
        dockedWingLeaders.Remove(selectedWingLeader);
        if (core.things[selectedWingLeader].movement.shipState == Move.ShipState.Docked) {
            foreach (var shipInWing in core.things[selectedWingLeader].formation.wing) {
                // Wingmen are queued before their leader, so the leader launches last.
                launchList.Add(shipInWing);
            }
            launchList.Add(selectedWingLeader);
        }
    }

    void launchShip(GameObject ship) {
        Thing t = core.things[ship];
        // The first move target is a random point within 50 units of launchPos, which spreads
        // launched ships apart.
        t.movement.movePoint = launchPos.transform.position + Random.insideUnitSphere * 50;
        t.movement.launchPoint = launchPos.transform;
        t.movement.shipState = Move.ShipState.Launching;
        t.agent.enabled = true;
        t.mechanics.controlAllTurrets(true);
        t.tacticalIcon.setVisible(true);
    }
}
