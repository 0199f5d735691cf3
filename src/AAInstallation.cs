/*
 * Drives a station that spins on its own Y axis each frame and keeps a screen-space icon over
 * itself on the UIIcons canvas. When OrbitPoint is set, it also carries the station around that
 * point at a fixed radius. Start colours the icon by faction and spawns generateNoOfFlotillas
 * flotillas around the station. Dock may run Start early, so an icon can be parented before the
 * engine starts the object.
 */
using UnityEngine;

public class AAInstallation : MonoBehaviour {

	public ObjectAttributes stationAttributes;

	public Mechanics.Factions faction;

	public GameObject StationIcon;

	public AAPlanet orbitingPlanet;

	private GameObject _stationIcon;

	private Transform siTransform;
	
	public Transform OrbitPoint;
	public bool ShowOrbit;

	private Transform canvas;
	
	private AAIcon iconScript;

	private AACore aacore;

	private float distToOrbitPoint;

	
	private Vector3 orbitAxis;

	private Vector3 pointToPlanetDir;
	private Vector3 screenPoint;

	private Transform ctransform;

	private Camera mainCamera;

	public int generateNoOfFlotillas;

	public GameObject FlotillaPrefab;

	void Start() {

		// Dock may have run Start already; the engine's own call then does nothing.
		if (iconScript) {
			return;
		}

		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();

		canvas = GameObject.Find ("UIIcons").transform;

		_stationIcon = Instantiate(StationIcon) as GameObject;

		_stationIcon.transform.parent = canvas;

		siTransform = _stationIcon.transform;

		iconScript = _stationIcon.GetComponent<AAIcon>();

		if (OrbitPoint) {

			orbitingPlanet = OrbitPoint.GetComponent<AAPlanet>();

		}

		ctransform = transform;

		mainCamera = Camera.main;

		if (OrbitPoint) {

			// Radius and axis are fixed here; Update only rotates pointToPlanetDir, so the station
			// keeps this distance from OrbitPoint.
			distToOrbitPoint = Vector3.Distance(transform.position,OrbitPoint.position);

			orbitAxis = transform.up;
			
			pointToPlanetDir = Vector3.Normalize(transform.position-OrbitPoint.position);
		}

		setColour();

		generateTraffic();
	}
	
	private void setColour() {
		Color colour = (Color) aacore.getColour(faction);
		
		UnityEngine.UI.Image iconImage = siTransform.FindChild("Icon").GetComponent<UnityEngine.UI.Image>();

		iconImage.color = colour;
			
	}

	void Update () {

		transform.rotation *= Quaternion.Euler(0,stationAttributes.rotationSpeed * Time.deltaTime,0);
		
		screenPoint = mainCamera.WorldToScreenPoint(ctransform.position);
		
		// Positive z means the station is in front of the camera; when it is behind, the icon is
		// hidden.
		if (screenPoint.z > 0) {
			
			if (!_stationIcon.active) { _stationIcon.active = true; }
			
			siTransform.position = new Vector3(screenPoint.x,screenPoint.y);
			
		} else {
			
			if (_stationIcon.active) { _stationIcon.active = false; }
			
		}	
		
		if (OrbitPoint) {
			
			// Spin and orbit share rotationSpeed in degrees per second: at 10 with 0.02 s per
			// frame, both turn 0.2 degrees.
			pointToPlanetDir = Quaternion.AngleAxis(stationAttributes.rotationSpeed * Time.deltaTime,orbitAxis) * pointToPlanetDir;
			
			transform.position = OrbitPoint.position + (pointToPlanetDir*distToOrbitPoint);
			
		}

	}

	public void Dock(Transform icon) {
		
		if(!iconScript) {
			Start();
		}

		icon.parent = iconScript.Grid;
	}

	public void generateTraffic() {
	
		for (int i = 0; i < generateNoOfFlotillas; i++ ) {
			
			GameObject spawnFlotilla;
			
			if(FlotillaPrefab) { 
				spawnFlotilla = Instantiate(FlotillaPrefab) as GameObject;	
			} else {
				spawnFlotilla = Instantiate(aacore.FlotillaPrefab) as GameObject;
			}
			
			// Each flotilla lands within 10 units of the station; orbitingPlanet must be set
			// whenever the count is above zero, since every flotilla is added to its list.
			spawnFlotilla.transform.position = ctransform.position + (Random.insideUnitSphere * 10);
			
			AAFlotilla f = spawnFlotilla.GetComponent<AAFlotilla>();
			
			f.faction = faction;
			
			f.orbitingPlanet = orbitingPlanet;
			
			f.showFlotillaFake = true;

			f.orbitingPlanet.orbitingFlotillas.Add(f);
			
		}
		
	}
}
