/*
 * Drives one asteroid through its life: on Start it rolls random stats and, unless flagged as
 * background, registers itself in the shared Core's list and lookup. OnHit shows dust and sound at
 * the impact point, then stays quiet until a timer clears the flag. OnAsteroidDestroy swaps the
 * whole model for physics shards that scatter outward from the last recorded hit.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
	private Core bbcore;
	private Transform ctransform;
	public Transform asteroidShards;
	public Transform asteroidMain;
	public Rigidbody rBody;
	private Vector3 lastHitPoint;
	public Transform dustFX;
	public Transform dustFXSmall;
	public bool background;
	public AsteroidStats asteroidStats;
	bool alreadySpawned;

	void Start()
	{
		// Seeded with the centre, so shards burst from the middle if no hit was recorded.
		lastHitPoint = asteroidMain.transform.position;
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		this.ctransform = this.transform;
		asteroidStats = new AsteroidStats();
		asteroidStats.RandomizeStats();
		if(!background){ bbcore.asteroidList.Add(this.gameObject);}
		if(!background){ bbcore.asteroids.Add(this.gameObject, this);}
	}

	void OnAsteroidDestroy()
	{
		//Main & shards
		this.asteroidMain.gameObject.SetActive(false);
		asteroidShards.position = asteroidMain.position;
		// The 90-degree X turn lines the shard model up with the main mesh.
		asteroidShards.rotation = asteroidMain.rotation* Quaternion.Euler(90f, 0f, 0f);
		asteroidShards.gameObject.SetActive(true);
		foreach(var shardRB in asteroidShards.GetComponentsInChildren<Rigidbody>())
		{
			// Shards inherit the body's motion before the outward push.
			shardRB.velocity = rBody.velocity;
			shardRB.angularVelocity = rBody.angularVelocity;
			shardRB.AddExplosionForce(Random.Range(20f, 65f), lastHitPoint, Random.Range(20f, 65f));
		}
		//dust fx
		PathologicalGames.PoolManager.Pools["Particles"].Spawn(dustFX, asteroidShards.transform.position, Quaternion.identity);
	}

	public void OnHit(Vector3 hitPoint)
	{
		// A positive screen z means the asteroid is in front of the camera.
		if (bbcore.camerawork.main.WorldToScreenPoint(ctransform.position).z > 0 && !alreadySpawned) {
			lastHitPoint = hitPoint;
			PathologicalGames.PoolManager.Pools["Particles"].Spawn(dustFXSmall, lastHitPoint, Quaternion.identity);
			F3DAudioController.instance.AsteroidHit(lastHitPoint);
			alreadySpawned = true;
			FF.Time.AddTimer(8, 1, resetSpawnedBool);
		}

	}

	void resetSpawnedBool()
	{
		alreadySpawned = false;
	}

	public class AsteroidStats
	{
		public float HP;
		public float CrystalOre1;
		public float CrystalOre2;
		public float MetalOre;

		public void RandomizeStats()
		{
			// Integer Range excludes the maximum, giving 500 to 1499.
			HP = Random.Range(500, 1500);
			CrystalOre1 = Random.Range(500, 1500);
			CrystalOre2 = Random.Range(500, 1500);
			MetalOre = Random.Range(500, 1500);
		}

		public bool hasDeposits()
		{
			if (CrystalOre1 > 0)
				return true;
			if (CrystalOre2 > 0)
				return true;
			if (MetalOre > 0)
				return true;

			return false;
		}

		public float extractOre(float damage)
		{
			// Damage 100 extracts between 50 and 100, taken from MetalOre alone.
			float extracted = Random.Range(damage / 2f, damage);

			this.MetalOre -= extracted;
			return extracted;

		}
	}
}
