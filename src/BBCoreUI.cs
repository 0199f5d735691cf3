/*
 * Unity component that holds icon prefabs set per hull shape in the inspector, plus two grid
 * transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBCoreUI : MonoBehaviour {
	[System.Serializable]
	public class SWIcon {
		public Thing.HullShapes hullShape;
		public GameObject prefab;
	}
	
	public List<SWIcon> SWIcons;
	public Transform SWLeaderGrid, SWGrid;


	// Use this for initialization
	void Start () {
	
	}

	

	public GameObject getSWIcon(Thing.HullShapes hs) {

		// Returns the first matching entry's prefab, so later duplicates are ignored; no match
		// gives null.
		foreach (SWIcon icon in this.SWIcons) {

			if (icon.hullShape == hs) {
				return icon.prefab;
			}
		}
		return null;
	}
}
