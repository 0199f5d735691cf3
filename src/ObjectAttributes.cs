/*
 * Holds one ship's serializable stats, cargo amounts, slot counts and scene placement.
 * getShipAttributes fills the stats from the shared ship table held by Core, and copy takes the
 * same stat fields from another instance. The cargo fields, MP, recEnergy, instanceGO, rotation
 * and position are filled by neither method.
 */
using UnityEngine;
using System;

[Serializable]
public class ObjectAttributes {

    /// <summary>
    /// Set only inside getShipAttributes; it stays null until that method runs.
    /// </summary>
    Core core;
    Thing thing;

    public Thing.HullShapes hullShape;
    public string shipName;
    public string description;
    public float maxSpeed;
    public float rotationSpeed;
    public float maxHull;
    public float curHull;
    public float maxShield;
    public float curShield;
    public float maxEnergy;
    public float curEnergy;
    public float recEnergy;
    public float agentRadius;
    public float minCamDistance;
    public float maxCamDistance;
    public float scanRange;
    public float bufferDistance;

    //cargo stuffs
    public float cargoTotal;
    public float cargoCapacity = 200;
    public float cargoMetal1;
    public float cargoCrystal1;
    public float cargoCrystal2;

    //Multi-Purpose Slots
    public int baseMP;
    public int MP;

    public GameObject instanceGO;

    public Quaternion rotation;
    public Vector3 position;

    public void getShipAttributes(Thing.HullShapes hs)
    {
        hullShape = hs;
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        // The ship table is keyed by the enum member's name, so every hull shape that is passed in
        // needs an entry under exactly that string.
        string hsS = hullShape.ToString();
        scanRange = core.io.ships[hsS].scanRange;
        bufferDistance = core.io.ships[hsS].bufferDistance;
        maxSpeed = core.io.ships[hsS].maxSpeed;
        rotationSpeed = core.io.ships[hsS].rotationSpeed;
        minCamDistance = core.io.ships[hsS].minCamDistance;
        maxCamDistance = core.io.ships[hsS].maxCamDistance;
        maxHull = core.io.ships[hsS].maxHull;
        maxShield = core.io.ships[hsS].maxShield;
        maxEnergy = core.io.ships[hsS].maxEnergy;
        // Current hull, shield and energy start equal to their maxima, so a freshly loaded ship is
        // at full strength.
        curHull = core.io.ships[hsS].maxHull;
        curShield = core.io.ships[hsS].maxShield;
        curEnergy = core.io.ships[hsS].maxEnergy;
        agentRadius = core.io.ships[hsS].radius;
        baseMP = core.io.ships[hsS].mp;
    }

    /// <summary>
    /// Copies exactly the fields that getShipAttributes sets, current hull, shield and energy
    /// included. hullShape is not copied, and neither are the names, cargo, MP, recEnergy,
    /// instanceGO or placement fields, so those keep this instance's own values.
    /// </summary>
    public void copy(ObjectAttributes oa)
    {
        scanRange = oa.scanRange;
        bufferDistance = oa.bufferDistance;
        maxSpeed = oa.maxSpeed;
        rotationSpeed = oa.rotationSpeed;
        minCamDistance = oa.minCamDistance;
        maxCamDistance = oa.maxCamDistance;
        maxHull = oa.maxHull;
        maxShield = oa.maxShield;
        maxEnergy = oa.maxEnergy;
        curHull = oa.curHull;
        curShield = oa.curShield;
        curEnergy = oa.curEnergy;
        agentRadius = oa.agentRadius;
        baseMP = oa.baseMP;
    }
}
