/*
 * Places a grid on its planet and sizes its mask and grid from the planet's gravity-well size. It
 * keeps a visibility flag that follows the battle-grid toggle. The grid whose planet is the target
 * planet registers itself with bbcore.ux as the active grid; the others stop rendering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AAGrid : MonoBehaviour {
	public Transform target;
	public float maxGridDistance;
	private Transform ctransform;
	public GFRectGrid planetGridGFRG;
	public Image WeaponImage;
	public Image Missile1Image;
	public Image Missile2Image;
	public RectTransform wtransform;
	public RectTransform m1transform;
	public RectTransform m2transform;
	public Image Mask;
	private AACore aacore;
	private Core bbcore;
	private AAPlanet aaplanet;
	public bool isVisible;
	void Start () {
		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		ctransform = transform;
		showPlanetGrid(false);
		// aaplanet is already set here: AAPlanet.Start calls setTarget right after instantiating
		// this grid, and Start runs later.
		if (aaplanet == aacore.TARGET_PLANET) {
			WeaponImage.active = false;
			Missile1Image.active = false;
			Missile2Image.active = false;
			bbcore.ux.grid = planetGridGFRG;
			bbcore.ux.aagrid = this;
		} else {
			WeaponImage.active = false;
			Missile1Image.active = false;
			Missile2Image.active = false;
			planetGridGFRG.renderGrid = false;
		}
	}
	void Update() {
		// The flag is written only when it differs from showBattleGrid; AAPlanet.Update applies
		// the same rule for planets with jump lanes.
		if (!bbcore.orders.showBattleGrid) {
			if (isVisible) {
				showPlanetGrid(false);
			}
		} else {
			if (!isVisible) {
				showPlanetGrid(true);
			}
		}
	}
	public void setTarget(Transform t, AAPlanet.GravityWellSize gws) {
		target = t;
		transform.position = target.position;
		aaplanet = t.GetComponent<AAPlanet>();
		// Example: Medium gives a 90x90 mask, a 6x6 grid and maxGridDistance 300; Large and
		// VeryLarge share mask and distance and differ only in grid size.
		switch (gws) {
			case AAPlanet.GravityWellSize.Small:
				Mask.GetComponent<RectTransform>().sizeDelta = new Vector2 (60,60);
				planetGridGFRG.size = new Vector3(4,0,4);
				maxGridDistance = 250;
				break;
			case AAPlanet.GravityWellSize.Medium:
				Mask.GetComponent<RectTransform>().sizeDelta = new Vector2 (90,90);
				planetGridGFRG.size = new Vector3(6,0,6);
				maxGridDistance = 300;
				break;
			case AAPlanet.GravityWellSize.Large:
				Mask.GetComponent<RectTransform>().sizeDelta = new Vector2 (150,150);
				planetGridGFRG.size = new Vector3(10,0,10);
				maxGridDistance = 400;
				break;
			case AAPlanet.GravityWellSize.VeryLarge:
				Mask.GetComponent<RectTransform>().sizeDelta = new Vector2 (150,150);
				planetGridGFRG.size = new Vector3(15,0,15);
				maxGridDistance = 400;
				break;
		}
	}
	public void showPlanetGrid(bool s) {
		isVisible = s;
	}
}
