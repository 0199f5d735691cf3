/*
 * Scatters asteroid fields around this object when it starts. Start halves the theatre extents and
 * picks numberOfFields random centres inside them. Each centre gets clustersPerField cluster
 * positions, jittered within the cluster extents, and each position is appended to
 * asteroidClusters. When showAsteriods is set, each cluster is filled with asteroidsPerCluster
 * copies of mediumAsteroid. These are parented to this object and registered in the AACore found
 * by the name "_AACore", which Start looks up before anything is generated.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AAAsteroidFieldGenerator : MonoBehaviour {
	public bool showAsteriods;
	public GameObject mediumAsteroid;

	public float sizeMultiplier = .3f;
	public int numberOfFields = 3;
	public int clustersPerField = 5;
	public int asteroidsPerCluster = 5;

	public int xTheatreMax;
	public int zTheatreMax;
	public int yTheatreMax;

	public float xClusterMax;
	public float zClusterMax;
	public float yClusterMax;
	public List<Vector3> asteroidClusters;
	public int clustersMinimumDistance;
	public int asteroidsMinimumDistance;

	public bool backgroundLayer;
	public Transform parentAsteroid;
        public Transform ctransform;
	
	private AACore aacore;
	
	public Layer showOnLayer;
	public enum Layer {ShowInAstrometicsAndTactical, ShowInAstrometics, ShowInTactical};

	void Start () {
                ctransform=transform;
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		// The inspector values are treated as full widths and halved into plus-or-minus ranges.
		// For example, xTheatreMax 1000 becomes 500, so field centres land from -500 up to 499
		// units from this object's x, because the integer Random.Range excludes its maximum.
		xTheatreMax = xTheatreMax/2;
		yTheatreMax = yTheatreMax/2;
		zTheatreMax = zTheatreMax/2;

		for (int i=0; i<numberOfFields;i++) {
			Vector3 theatreCoords = new Vector3(transform.position.x+UnityEngine.Random.Range(-xTheatreMax,xTheatreMax),
												transform.position.y+UnityEngine.Random.Range(-yTheatreMax,yTheatreMax),
												transform.position.z+UnityEngine.Random.Range(-zTheatreMax,zTheatreMax));
			GenerateAsteroidCluster(theatreCoords,i);
		} 
	}

	/// <summary>
	/// Returns true as soon as any stored cluster lies at or within clustersMinimumDistance of
	/// coords, and false when the list is empty.
	/// </summary>
	private bool tooCloseAsteroidClusters(Vector3 coords,float minimumDistance) {
		foreach (Vector3 ast in asteroidClusters) {
			float gap = Vector3.Distance(ast,coords);
			if (gap <= clustersMinimumDistance) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Always adds exactly clustersPerField positions; zero or a negative count adds none.
	/// AACore.getMinePosition later samples these stored positions.
	/// </summary>
	private void GenerateAsteroidCluster(Vector3 coords,int i) {
		int j=0;
		int m=0;
		while (j<clustersPerField) {
			Vector3 jiggledPos = randomClusterPosition(coords);

			asteroidClusters.Add(jiggledPos);

			if (showAsteriods)
				GenerateAsteroids(jiggledPos,gameObject);

			j++;
			m++;
		}
	}
	
	/// <summary>
	/// Picks a uniform point in a box of size xClusterMax by yClusterMax by zClusterMax centred on
	/// coords. For example, coords.x 100 with xClusterMax 20 gives x between 90 and 110.
	/// </summary>
	private Vector3 randomClusterPosition(Vector3 coords) {
		float x = UnityEngine.Random.Range(coords.x-xClusterMax/2,coords.x+xClusterMax/2);
		float y = UnityEngine.Random.Range(coords.y-yClusterMax/2,coords.y+yClusterMax/2);
		float z = UnityEngine.Random.Range(coords.z-zClusterMax/2,coords.z+zClusterMax/2);
		
		Vector3 jiggledPos = new Vector3(x,y,z);
		return jiggledPos;
	}
	
	/// <summary>
	/// Each asteroid is jittered again by the same box around its cluster position, so an asteroid
	/// can sit up to one full cluster extent from the field centre on each axis.
	/// </summary>
	void GenerateAsteroids(Vector3 coords, GameObject AF) {
		DistanceFade df =AF.GetComponent<DistanceFade>(); 
		int j=0;
		int m=0;

		while (j<asteroidsPerCluster) {
			Vector3 jiggledPos = randomClusterPosition(coords);
			
			GameObject asteroid = Instantiate(mediumAsteroid) as GameObject;
			// Only ShowInAstrometics moves the asteroid and its children to layer 30; the other
			// layer settings keep the prefab's layer.
			if (showOnLayer==Layer.ShowInAstrometics) asteroid.SetLayerRecursively(30);
			// Each axis is scaled independently, so asteroids come out stretched. With
			// sizeMultiplier 0.3, each axis ends up between 0.45 and 1.65.
			asteroid.transform.localScale = new Vector3(sizeMultiplier*UnityEngine.Random.Range(1.5f,5.5f),sizeMultiplier*UnityEngine.Random.Range(1.5f,5.5f),sizeMultiplier*UnityEngine.Random.Range(1.5f,5.5f));
			asteroid.transform.position = jiggledPos;
			asteroid.transform.rotation = UnityEngine.Random.rotation;
			asteroid.transform.parent = AF.transform;
			
			// The prefab must carry an AAAsteroid, or the next line fails on null.
			AAAsteroid asteroidScript = asteroid.GetComponent<AAAsteroid>();
			asteroidScript.showOnLayer=showOnLayer;
			
			aacore.asteroids.Add(asteroidScript);
			
			j++;
			m++;
			

		}

	}
}
