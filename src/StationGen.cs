/*
 * Spawns a faction's stations and weapons platforms through Core and scatters them around given
 * points and this object. placeStations needs an AsteroidFieldGen on the same object, whose
 * theatre limits bound where platforms may land. The generated objects are kept in lists that
 * tooCloseStation checks against.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationGen : MonoBehaviour {

    AsteroidFieldGen asteroidFieldGen;

    Core core;
    public List<Transform> primaryStations;
    public List<Transform> secondaryStations;
    public List<Transform> weaponsPlatforms;
    public Mechanics.Factions faction;
    public int numberOfPrimary;
    public int numberOfSecondary;
    public int numberOfWeaponsPlats;

    /// <summary>
    /// Both lists keep everything generated by earlier placeStations calls as well.
    /// </summary>
    List<GameObject> stations = new List<GameObject>();
    List<GameObject> weapons = new List<GameObject>();

	// Use this for initialization
	void Start () {
	
	}


    public void placeStations(List<Vector3> positions)
    {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        asteroidFieldGen = GetComponent<AsteroidFieldGen>();

        stations.AddRange(core.generateStations(primaryStations, numberOfPrimary, faction));
        stations.AddRange(core.generateStations(secondaryStations, numberOfSecondary, faction));
        weapons.AddRange(core.generateStations(weaponsPlatforms, numberOfWeaponsPlats, faction));

        int count = 0;
        // Station i goes to positions[i] plus a random offset of at most 25 units, so positions
        // must hold at least as many entries as there are stations.
        foreach (GameObject station in stations)
        {
            Vector3 newCoords = positions[count]+Random.insideUnitSphere * 25;
            station.transform.position = newCoords;
            count++;
        }

        foreach (GameObject weapon in weapons)
        {
            // Each coordinate is drawn uniformly within the matching theatre half-extent around
            // this object, giving a box centred on it.
            Vector3 newCoords = new Vector3(transform.position.x + Random.Range(-asteroidFieldGen.xTheatreMax, asteroidFieldGen.xTheatreMax), transform.position.y + Random.Range(-asteroidFieldGen.yTheatreMax, asteroidFieldGen.yTheatreMax), transform.position.z + Random.Range(-asteroidFieldGen.zTheatreMax, asteroidFieldGen.zTheatreMax));
            weapon.transform.position = newCoords;
            // This point is the platform's position plus (platform minus centre). For a centre at
            // the origin and a platform at (10,0,0), it looks at (20,0,0), so it faces away from
            // the centre.
            Vector3 direction = 2 * weapon.transform.position - transform.position;
            weapon.transform.LookAt(direction);
        }
    }

    /// <summary>
    /// Returns true if any tracked station lies within minimumDistance, boundary included. An empty
    /// list gives false.
    /// </summary>
    bool tooCloseStation(Vector3 coords, float minimumDistance)
    {
        foreach (GameObject station in stations)
        {
            float distTo = Vector3.Distance(station.transform.position, coords);
            if (distTo <= minimumDistance)
                return true;
        }

        return false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
