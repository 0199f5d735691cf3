/*
 * Holds a player's faction, four resource amounts, the UI Text labels that show them, the chosen
 * abilities and the spawn points, all filled in through the inspector. Each setter stores the new
 * amount and copies it to its label, so the two match only while amounts change through these
 * setters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CorePlayer : MonoBehaviour {
	// player Faction
	public Mechanics.Factions playerFaction;
	// resources
	[System.Serializable]
	public class Resources{
		public float Metal1;
		public float Crystal1;
		public float Crystal2;
		public float Crew;
	}
	public Resources resources;
	// UI
	[System.Serializable]
	public class UIElements{
		public Text Metal1;
		public Text Crystal1;
		public Text Crystal2;
		public Text Crew;
	}
	public UIElements uiElements;

	[System.Serializable]
	public class SelectedAbilities{
		public string abilityName;
		public string abilityDescription;
		public Transform abilityButton;
		public Abilities.AbilitiesList ability;
		public string coRoutine;
	}
	public List <SelectedAbilities> selectedAbilities;

	public List <GameObject> SpawnPoints;

	// set Functions
	public void setMetal1(float val){
		// The matching Text must be assigned in the inspector, or the next line throws.
		resources.Metal1 = val;
		// The float is shown unrounded, so 2.5 appears as "2.5".
		uiElements.Metal1.text = val.ToString();
	}
	public void setCrystal1(float val){
		resources.Crystal1 = val;
		uiElements.Crystal1.text = val.ToString();
	}
	public void setCrystal2(float val){
		resources.Crystal2 = val;
		uiElements.Crystal2.text = val.ToString();
	}
	public void setCrew(float val){
		resources.Crew = val;
		uiElements.Crew.text = val.ToString();
	}
	void Start(){

	}

}
