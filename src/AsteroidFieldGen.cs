/*
 * Scatters field centres at random in a box around this object, spawns clusters around each centre
 * and, if showAsteriods is set, fills each cluster with randomly scaled and rotated asteroids.
 * Start runs it once: register with Core, pick centres, build clusters, then pass every recorded
 * cluster position to a StationGen on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsteroidFieldGen : MonoBehaviour
{
	public bool showAsteriods;
	public GameObject mediumAsteroid;

	public GameObject asteroidField;
	public int xTheatreMax;
	public int zTheatreMax;
	public int yTheatreMax;
	public float sizeMultiplier = 0.3f;
	public int numberOfFields = 3;
	public int clustersPerField = 5;
	public int asteroidsPerCluster = 5;
	public float xClusterMax;
	public float zClusterMax;
	public float yClusterMax;
	public List<GameObject> asteroidFieldObjects;
	public List<Vector3> asteroidClusters;
	public List<Vector3> asteroidFields;
	public int clustersMinimumDistance;
	public int asteroidsMinimumDistance;
	public bool backgroundLayer;
	public bool beingMined;
	Core core;
	public Transform parentAsteroid;
	StationGen stationGenerator;
	public Transform ctransform;


	void Start ()
	{
		// The scene needs an object named _CoreScripts with a Core component, or this throws
		// before anything is generated.
		core = GameObject.Find ("_CoreScripts").GetComponent<Core> ();
		stationGenerator = this.GetComponent<StationGen>();
		ctransform = transform;
		core.asteroidFieldsList.Add (this);

		// The extents are halved in place so offsets span both sides of the centre; integer
		// Random.Range excludes its max, so a width of 101 gives offsets from -50 to 49.
		xTheatreMax = xTheatreMax / 2;
		yTheatreMax = yTheatreMax / 2;
		zTheatreMax = zTheatreMax / 2;

		for (int i=0; i < numberOfFields; i++) {
		
			Vector3 coords = new Vector3 (transform.position.x + Random.Range (-xTheatreMax, xTheatreMax), transform.position.y + Random.Range (-yTheatreMax, yTheatreMax), transform.position.z + Random.Range (-zTheatreMax, zTheatreMax));

			// Resamples until no earlier field centre lies within asteroidsMinimumDistance.
			while (tooCloseAsteroidFields(coords)){
			
				coords = new Vector3 (transform.position.x + Random.Range (-xTheatreMax, xTheatreMax), transform.position.y + Random.Range (-yTheatreMax, yTheatreMax), transform.position.z + Random.Range (-zTheatreMax, zTheatreMax));
			}
			asteroidFields.Add (coords);

			GenerateAsteroidCluster (coords, i);
		}

		//place the stations
		if (stationGenerator != null) {
			// Runs after every field is built, so stations see all clusters.
			stationGenerator.placeStations(asteroidClusters);
		}
	}

	bool tooCloseAsteroidFields(Vector3 coords){
	
		foreach (Vector3 field in asteroidFields) {
			float distance = Vector3.Distance(field, coords);

			if (distance <= asteroidsMinimumDistance){
				return true;
			}
		}

		return false;
	}

	bool tooCloseAsteroidClusters(Vector3 coords, float minimumDistance){
		
		foreach (Vector3 cluster in asteroidClusters) {
			float distance = Vector3.Distance(cluster, coords);
			
			if (distance <= clustersMinimumDistance){
				return true;
			}
		}
		
		return false;
	}

	void GenerateAsteroidCluster (Vector3 coords, int i)
	{
		int index = 0;
		int failedAttempts = 0;
		//generate cluster positions
		while (index < clustersPerField) {
		
			Vector3 clusterPosition = randomClusterPosition (coords);
			
			GameObject newCluster = Instantiate (asteroidField) as GameObject;
			newCluster.transform.position = clusterPosition;
			// Names follow field and cluster index, e.g. AsteroidField_1_Cluster_3.
			newCluster.name = "AsteroidField_" + i + "_Cluster_" + index;
			newCluster.transform.parent = parentAsteroid;

			asteroidFieldObjects.Add (newCluster);
			asteroidClusters.Add(clusterPosition);

			
			if (showAsteriods) {
				GenerateAsteroids (clusterPosition, newCluster);
			}
			
			index++;
			failedAttempts++;
		}
	}
	
	/// <summary>
	/// Picks a uniform point in an xClusterMax by yClusterMax by zClusterMax box centred on coords;
	/// reused for asteroids around a cluster, so an asteroid can lie up to a full cluster extent
	/// from its field centre per axis.
	/// </summary>
	Vector3 randomClusterPosition (Vector3 coords)
	{
		
		float x = Random.Range (coords.x - xClusterMax / 2, coords.x + xClusterMax / 2);
		float y = Random.Range (coords.y - yClusterMax / 2, coords.y + yClusterMax / 2);
		float z = Random.Range (coords.z - zClusterMax / 2, coords.z + zClusterMax / 2);
		
		return (new Vector3 (x, y, z)); 
	}
	
	void GenerateAsteroids (Vector3 coords, GameObject AF)
	{
		DistanceFade asteroidFieldManager = AF.GetComponent<DistanceFade>();


		int index = 0;
		int failedAttempts = 0;

		while (index < asteroidsPerCluster) {
		
			Vector3 asteroidPosition = randomClusterPosition (coords);
			
			GameObject newAsteroid = Instantiate (mediumAsteroid) as GameObject;

			if (backgroundLayer){
				SetLayerRecursively(newAsteroid, 10);
			}

			// The prefab needs an Asteroid component in its hierarchy, or this throws.
			newAsteroid.GetComponentInChildren<Asteroid>().background = backgroundLayer;
			
			// Each axis is scaled separately; with sizeMultiplier 0.3 each ends between 0.45 and
			// 1.65.
			newAsteroid.transform.localScale = new Vector3 (sizeMultiplier * Random.Range (1.5f, 5.5f), sizeMultiplier * Random.Range (1.5f, 5.5f), sizeMultiplier * Random.Range (1.5f, 5.5f));
			newAsteroid.transform.position = asteroidPosition;
			newAsteroid.transform.rotation = Random.rotation;
			newAsteroid.transform.parent = AF.transform;
			
			index++;
			failedAttempts++;
		}
	}

	public void SetLayerRecursively(GameObject go, int layerNumber)
	{
		if (go == null) return;
		// Passing true includes inactive children, and the root's own Transform is included too.
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) 
		{
			trans.gameObject.layer = layerNumber;
		}
	}
}
