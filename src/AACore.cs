/*
 * Central hub for the astrometrics view, which other scripts find by the object name "_AACore". It
 * holds inspector-filled lists of icons, ship prefabs, formations and asteroid generators. Its
 * lookup methods scan those lists for the first match and return null when nothing matches. It
 * also maps factions to colours and hologram materials, creates line renderers and sizes gravity
 * wells. Start caches the camera, Core and sibling components, spawns the traffic and turns off
 * the warp tunnel. Update watches the locked-camera states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AACore : MonoBehaviour {
	// Aspects of the theatre view (Astrometics)
	public GameObject blankFlotillaPrefab;
	public List<AAInstallation> Installations;
	public List<Transform> planets;
	public List<FIcon> flotillaIcons;
	public List<UIFlotilla> flotillaUIicons;
	public List<AAAsteroidFieldGenerator> afgs;
	public List<AAAsteroid> asteroids;
	public List<AAAstroIcon> flotillaIconScripts;
	public List<GameObject> allWingContainers;
	public GameObject FlotillaPrefab;
	public float generateNoOfFlotillas;
	public Transform cameraTarget;
	public Transform camTransform;
	public AAPlanet cameraTargetScript;
	public AAFlotilla shipTargetScript;
	public List<AAFlotilla.FlotillaShip> shipPrefabs;
	public List<WingFormationPrefab> wingFormationPrefabs;

	public GameObject PlanetGridPrefab;
	public Transform Sun;
	public AAPlayer player;
	
	public enum CameraState {AstrometricsFree, AstrometricsLockedPlanet, AstrometricsLockedShip, TacticalFree, TacticalLockedShip}
	public CameraState cameraState;

	public Color32 uiColour;
	public Color32 playerColour;
	public Color32 neutralColour;
	public Color32 friendlyColour;
	public Color32 hostileColour;

	public Material solidLineMaterial;
	public Material dashedLineMaterial;
	public Material glowLineMaterial;
	public bool hide3DUI;
	
	public Camera AAMainCamera;
	public Camera AABackgroundCamera;
	public GameObject AACanvas;
	public Camera BBMainCamera;
	public Camera BBBackgroundCamera;
	public GameObject BBCanvas;
	public SpaceCam AASpacecam;
	public Transform AAWarpTunnel;
	public Camera AAWarpCamera;
	public Transform TunnelAnimation;
	public Transform AAStarDustAnimation;
	public Transform AABBTransitionAnimation;
	
	public AAPrefabs prefabs;
	public ABLineMaker linemaker;
	public AAPlanet TARGET_PLANET;
	private Vector3 oldCameraPos;
	private Quaternion oldCameraRot;

	Core bbcore;

	void Start() {
		cameraState = CameraState.AstrometricsFree;
		camTransform=Camera.main.transform;
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		prefabs = GetComponent<AAPrefabs>();
		player = GetComponent<AAPlayer>(); 
		linemaker = camTransform.GetComponent<ABLineMaker>();
  		// FlotillaPrefab and Sun must be assigned by now, or spawning fails.
  		generateTraffic();
		hide3DUI = true;
		switchOnWarpCameraAA(false);
	}

  	public void switchOnWarpCameraAA(bool b) {
  		// One flag shows or hides the tunnel and its camera together.
  		AAWarpTunnel.active=b;
		AAWarpCamera.active=b;
	}

	public void deselectAllFlotillaIcons() {
		foreach (AAAstroIcon icon in flotillaIconScripts) {
			icon.selected = false;
		}
	}

	public void deselectAllFlotillaUIIcons() {
		foreach (UIFlotilla uiIcon in flotillaUIicons) {
			uiIcon.enabled.active = false;
		}
	}
  	
	void Update() {
		// && binds tighter than ||, so both locked states require cameraTargetScript. cameraTarget
		// must also be set for the distance check below.
		if (cameraState==CameraState.AstrometricsLockedPlanet&&cameraTargetScript || 
		    cameraState==CameraState.AstrometricsLockedShip && cameraTargetScript) {
			// A locked planet reveals its grid at eight times the grid's reach, for example 400
			// units for a maxGridDistance of 50. A locked ship uses a fixed 10 units instead.
			float maxDist = cameraTargetScript.aagrid.maxGridDistance*8;
			if (cameraState==CameraState.AstrometricsLockedShip) maxDist = 10f;
			
			float d = Vector3.Distance(Camera.main.transform.position,cameraTarget.position);
			// A right-click takes priority, so the distance check is skipped in that frame.
			if (Input.GetMouseButtonDown(1)) {
				dropCameraTarget();
			} else
				if (d>=maxDist) {
					hide3DUI = false;
					if (AAWarpCamera.active) {
						switchOnWarpCameraAA(false);
					}
					if (AAStarDustAnimation.active) AAStarDustAnimation.active=false;
					cameraTargetScript.aagrid.showPlanetGrid(true);
				}
		} 
	}

  	/// <summary>
  	/// Keeps the target references but unhighlights the ship and hands the camera back to free
  	/// flight; dropTargets clears the references and leaves the camera alone.
  	/// </summary>
  	public void dropCameraTarget() {
		if (shipTargetScript) shipTargetScript.highlightFlotilla(false);
  		hide3DUI = false;
		cameraState = CameraState.AstrometricsFree;
  		bbcore.camerawork.doFlight();
  	}
  	
  	public void dropTargets() {
  		hide3DUI = false;
		cameraState = CameraState.AstrometricsFree;
		cameraTarget = null;
		cameraTargetScript = null;
		shipTargetScript = null;
  	}

	public ObjectAttributes getShipAttributes(Thing.HullShapes hs) {
		ObjectAttributes oa = new ObjectAttributes();
		oa.getShipAttributes(hs);
		return oa;
	}

	/// <summary>
	/// Builds a fresh FlotillaShip that copies the icon and both prefabs of the first entry with
	/// this hull, and gives it new ObjectAttributes filled for that hull.
	/// </summary>
	public AAFlotilla.FlotillaShip getShipConfig(Thing.HullShapes hs) {
		foreach (AAFlotilla.FlotillaShip ai in shipPrefabs) {
			if (ai.hullShape==hs) {
				AAFlotilla.FlotillaShip l = new AAFlotilla.FlotillaShip();
				l._shipIcon = ai._shipIcon;
				l.shipAttributes = new ObjectAttributes();
				l.ShipFakePrefab = ai.ShipFakePrefab;
				l.ShipRealPrefab = ai.ShipRealPrefab;
				l.shipAttributes.getShipAttributes(hs);
				return l;
			}
		}
		return null;
	}

	public Transform getWingFormationPrefab(WingFormation wf) {
		foreach (WingFormationPrefab wfp in wingFormationPrefabs) {
			if (wfp.wingFormation==wf) return wfp.wingFormationPrefab;
		}
		return null;
	}
	
	public Vector3 getMinePosition() {
		// Needs at least one generator in afgs and at least one cluster in the one chosen, or the
		// indexing fails. The integer Random.Range excludes its maximum, so both indices stay in
		// range.
		AAAsteroidFieldGenerator aafg = afgs[UnityEngine.Random.Range(0,afgs.Count)];
		return aafg.asteroidClusters[UnityEngine.Random.Range(0,aafg.asteroidClusters.Count)];
	}
	
	public GameObject getFlotillaIcon(ShipIcons fi) {
		// getFlotillaIcon, getShipIcon and getTacticalIcon share this list and pick different
		// prefabs from the first entry whose shipClass matches.
		foreach (FIcon fiData in flotillaIcons) {
			if (fiData.shipClass==fi) return fiData.flotillaIcon;
		}
		return null;
	}

	public GameObject getShipIcon(ShipIcons fi) {
		foreach (FIcon fiData in flotillaIcons) {
			if (fiData.shipClass==fi) return fiData.shipIcon;
		}
		return null;
	}
	
  	public GameObject getTacticalIcon(ShipIcons fi) {
  		foreach (FIcon fiData in flotillaIcons) {
  			if (fiData.shipClass==fi) return fiData.tacticalIcon;
  		}
  		return null;
  	}
  	
  	public Material getFakeMaterial(Mechanics.Factions faction) {
  		// AIM gets red, Player gets blue, and TCN, INC and any other faction share green.
  		if (faction==Mechanics.Factions.AIM) 
  			return prefabs.holoRed;
  		else if (faction==Mechanics.Factions.TCN) 
  			return prefabs.holoGreen;
  		else if (faction==Mechanics.Factions.Player) 
  			return prefabs.holoBlue;
  		else if (faction==Mechanics.Factions.INC) 
  			return prefabs.holoGreen;
  		else
  			return prefabs.holoGreen;
  	}
  	
  	public ShipIcons getRandomShipIcon() {
  		// With an empty flotillaIcons list, this indexing fails.
  		return flotillaIcons[UnityEngine.Random.Range(0,flotillaIcons.Count)].shipClass;
  	}
  	
	public void generateTraffic() {
		// The int counter is compared against a float, so a fractional count rounds up. For
		// example, 2.5 spawns three flotillas, because 0, 1 and 2 are all below it. Each flotilla
		// lands within 50 units of the sun.
		for (int i=0; i < generateNoOfFlotillas; i++) {
			GameObject flotilla = Instantiate(FlotillaPrefab) as GameObject;
			flotilla.transform.position = Sun.position + UnityEngine.Random.insideUnitSphere * 50f;
			AAFlotilla f = flotilla.GetComponent<AAFlotilla>();
		}
	}
	
	public Color32 getColour(Mechanics.Factions faction) {
		// Hostile, friendly or player colour by faction; a faction that is not listed gets black.
		if (faction==Mechanics.Factions.AIM) 
			return hostileColour;
		else if (faction==Mechanics.Factions.TCN) 
			return friendlyColour;
		else if (faction==Mechanics.Factions.Player) 
			return playerColour;
		else if (faction==Mechanics.Factions.INC) 
			return friendlyColour;
		else 
			return Color.black;
	}
	
	/// <summary>
	/// The line's object is created at the scene root. Both ends get the same colour and width.
	/// </summary>
	public LineRenderer CreateLine(LineType lt, float width, Color c, String name){
		GameObject lineobject = new GameObject();
		lineobject.name = name;
		LineRenderer lr = lineobject.AddComponent<LineRenderer>();
		lr.SetColors(c,c);
		lr.SetWidth(width,width);
		if (lt==LineType.Dashed)
			lr.material = dashedLineMaterial;
		else if (lt==LineType.Solid)
			lr.material = solidLineMaterial;
		return lr;
	}
	
	public enum LineType{Solid, Dashed};
	
	public float getGravityWellSize(AAPlanet.GravityWellSize g) {
		// Sizes step by 400 from Small to VeryLarge; any other value returns 0.
		if (g==AAPlanet.GravityWellSize.Small) return 400f; 
		else if (g==AAPlanet.GravityWellSize.Medium) return 800f;
		else if (g==AAPlanet.GravityWellSize.Large) return 1200f;
		else if (g==AAPlanet.GravityWellSize.VeryLarge) return 1600f;
		else return 0f;
	}
	
	/// <summary>
	/// These serializable pairs let the lookup lists be filled in the inspector.
	/// </summary>
	[System.Serializable]
	public class WingFormationPrefab{
		public WingFormation wingFormation;
		public Transform wingFormationPrefab;
	}
	
	[System.Serializable]public enum FlotillaState {Paused, Moving, MovingToDock, Docked, Mining, Stopped, MovingToIntercept, Battle};
	
	[System.Serializable]
	public class FIcon {
		public ShipIcons shipClass;
		public GameObject flotillaIcon;
		public GameObject shipIcon;
		public GameObject tacticalIcon;
	}
	
	[System.Serializable]
	public enum ShipIcons {Support, Industrial, Cruiser, Battlecruiser, CapitalBattleship, CapitalCarrier, CapitalIndustrial, Frigate}
	
	[System.Serializable] 
	public enum WingFormation {Diamond, Arrow, Capital}

}
