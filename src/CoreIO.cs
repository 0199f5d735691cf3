/*
 * Loads weapon and ship stats from weapons.csv and ships.csv in the application data folder during
 * Awake, so they are in place before any Start method runs. Each line after the header is split on
 * spaces, commas and colons. Column 0 is the dictionary key, and the remaining columns fill a
 * CoreVarWeapons or CoreVarShips by fixed position. Ships are also appended to VarShips in file
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;


public class CoreIO : MonoBehaviour 
{

	public List<CoreVarShips> VarShips;
	
	public Dictionary<string,CoreVarWeapons> weapons = new Dictionary<string, CoreVarWeapons>();
	public Dictionary<string,CoreVarShips> ships = new Dictionary<string, CoreVarShips>();
	/// <summary>
	/// Any of these characters splits a field, so a key or value must contain none of them, or
	/// every later column shifts.
	/// </summary>
	char[] delimiterChars = {' ', ',', ':'};
	char[] trimChars = {'"'};
	void  Awake ()
	{
		readWeapons();
		readShips();
	}
	
	void readWeapons()
	{
		StreamReader reader = new StreamReader(Application.dataPath + "/weapons.csv");

		// The first ReadLine discards the header row.
		string StrLine = reader.ReadLine();
		while((StrLine = reader.ReadLine()) != null)
		{
			string[] arr = StrLine.Split(delimiterChars);
			
			CoreVarWeapons weapon = new CoreVarWeapons();




			// InvariantCulture makes the decimal point the separator whatever the machine locale;
			// a malformed field throws and stops the load.
			weapon.sdamage = float.Parse(arr[1], CultureInfo.InvariantCulture);
			weapon.hdamage = float.Parse(arr[2], CultureInfo.InvariantCulture);
			weapon.firingPause = float.Parse(arr[3], CultureInfo.InvariantCulture);
			weapon.bulletLifetime = float.Parse(arr[4], CultureInfo.InvariantCulture);
			weapon.firingCone = float.Parse(arr[5], CultureInfo.InvariantCulture);
			weapon.burst = int.Parse(arr[6], CultureInfo.InvariantCulture);
			weapon.burstPause = float.Parse(arr[7], CultureInfo.InvariantCulture);
			weapon.bulletSpeed = float.Parse(arr[8], CultureInfo.InvariantCulture);
			weapon.energyDrain = float.Parse(arr[9], CultureInfo.InvariantCulture);
			weapon.turretTurnSpeed = float.Parse(arr[10], CultureInfo.InvariantCulture);
			weapon.minRange = float.Parse(arr[11], CultureInfo.InvariantCulture);
			weapon.maxRange = float.Parse(arr[12], CultureInfo.InvariantCulture);
			weapon.hullType = arr[13];
			// Only the exact lowercase text yes counts as precise; anything else gives false.
			if(arr[14] == "yes") weapon.isPrecise = true;
			else weapon.isPrecise = false;
			weapon.HP = float.Parse(arr[15], CultureInfo.InvariantCulture);
			weapon.turretType = arr[16];
			weapon.chanceToHit = int.Parse(arr[17], CultureInfo.InvariantCulture);
			weapon.mp = int.Parse(arr[18], CultureInfo.InvariantCulture);
			
			// Dictionary.Add throws on a repeated key, so each weapon name must be unique.
			weapons.Add(arr[0], weapon);

		}
		
		reader.Close();
	}
	void readShips()
	{
		StreamReader reader = new StreamReader(Application.dataPath + "/ships.csv");
		
		string StrLine = reader.ReadLine();
		while((StrLine = reader.ReadLine()) != null)
		{
			// Ship lines have leading and trailing double quotes stripped before splitting.
			StrLine = StrLine.Trim(trimChars);
			string[] arr = StrLine.Split(delimiterChars);
			
			CoreVarShips ship = new CoreVarShips();
			ship.scanRange = float.Parse(arr[1], CultureInfo.InvariantCulture);
			ship.bufferDistance = float.Parse(arr[2], CultureInfo.InvariantCulture);
			ship.maxSpeed = float.Parse(arr[3], CultureInfo.InvariantCulture);
			ship.rotationSpeed = float.Parse(arr[4], CultureInfo.InvariantCulture);
			ship.acceleration = float.Parse(arr[5], CultureInfo.InvariantCulture);
			ship.minCamDistance = float.Parse(arr[6], CultureInfo.InvariantCulture);
			ship.maxCamDistance = float.Parse(arr[7], CultureInfo.InvariantCulture);
			ship.maxHull = float.Parse(arr[8], CultureInfo.InvariantCulture);
			ship.maxShield = float.Parse(arr[9], CultureInfo.InvariantCulture);
			ship.maxEnergy = float.Parse(arr[10], CultureInfo.InvariantCulture);
			ship.radius = float.Parse(arr[11], CultureInfo.InvariantCulture);
			ship.mp = int.Parse(arr[12], CultureInfo.InvariantCulture);
			
			// The dictionary is filled first, so a duplicate ship key throws before the ship
			// reaches VarShips.
			ships.Add(arr[0], ship);
			VarShips.Add(ship);
		}
		reader.Close ();
	}
}

/// <summary>
/// Serializable lets Unity show and store instances in the inspector, as it does for the VarShips
/// list.
/// </summary>
[System.Serializable]
/// <summary>
/// The class containing all the global weapons variables.
/// Read in from the .csv file.
/// </summary>
public class CoreVarWeapons
{
	//Variables.
	public float sdamage;
	public float hdamage;
	public float firingPause;
	public float bulletLifetime;
	public float firingCone;
	public int burst;
	public float burstPause;
	public float bulletSpeed;
	public float energyDrain;
	public float turretTurnSpeed;
	public float minRange;
	public float maxRange;
	public string hullType;
	public bool isPrecise;
	public float HP;
	public string turretType;
	public int chanceToHit;
	public int mp;
}

[System.Serializable]
/// <summary>
/// The class containing all the global ship variables.
/// Read in from the .csv file.
/// </summary>
public class CoreVarShips
{
	/// <summary>
	/// readShips fills neither weaponRange nor targetBox, so after loading both stay at 0.
	/// </summary>
	public float weaponRange;
	public float scanRange;
	public float bufferDistance;
	public float maxSpeed;
	public float rotationSpeed;
	public float acceleration;
	public float minCamDistance;
	public float maxCamDistance;
	public float maxHull;
	public float maxShield;
	public float maxEnergy;
	public float targetBox;
	public float radius;
	public int mp;
}
