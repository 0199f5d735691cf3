// Stand-in for PathologicalGames' PoolManager (small working replacement): named pools that reuse despawned instances.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly PoolTable Pools = new PoolTable();
	}

	/// <summary>
	/// The pools by name. The host (the scene) makes them with Create.
	/// </summary>
	public class PoolTable
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get {
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool)) throw new KeyNotFoundException("PoolManager: no pool named \"" + poolName + "\"");
				return pool;
			}
		}

		/// <summary>
		/// Makes an empty pool under this name; an older pool of that name is replaced.
		/// </summary>
		public SpawnPool Create(string poolName)
		{
			SpawnPool pool = new SpawnPool(poolName);
			pools[poolName] = pool;
			return pool;
		}
	}

	public class SpawnPool
	{
		public readonly string poolName;
		// Despawned instances ready for reuse, by prefab.
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
		// Spawned instances and their prefab.
		readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();
		// Instances despawned (ours or placed in the scene) and not spawned again.
		readonly HashSet<Transform> inactive = new HashSet<Transform>();
		// Counts every Spawn and Despawn of an instance, so that a delayed despawn of an earlier life does nothing.
		readonly Dictionary<Transform, int> lives = new Dictionary<Transform, int>();

		internal SpawnPool(string poolName)
		{
			this.poolName = poolName;
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab, pos, rot, null);
		}

		/// <summary>
		/// Reactivates a despawned instance of prefab, or makes a new one, at pos and rot (world) under parent;
		/// then sends OnSpawned to the scripts of its hierarchy.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			if (prefab == null) throw new ArgumentNullException("prefab", "PoolManager: Spawn in pool \"" + poolName + "\" without a prefab");
			Transform inst = null;
			List<Transform> free;
			if (despawned.TryGetValue(prefab, out free)) {
				while (free.Count > 0 && inst == null) {
					Transform t = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
					if (t != null) {
						inst = t;
					} else {
						inactive.Remove(t);
						lives.Remove(t);
					}
				}
			}
			if (inst == null) {
				inst = (Transform)UnityEngine.Object.Instantiate(prefab, pos, rot);
			}
			inst.SetParent(parent, false);
			inst.localScale = prefab.localScale;
			inst.position = pos;
			inst.rotation = rot;
			spawned[inst] = prefab;
			inactive.Remove(inst);
			NextLife(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		/// <summary>
		/// Sends OnDespawned to the scripts of the instance's hierarchy and deactivates it, keeping it for reuse.
		/// </summary>
		public void Despawn(Transform instance)
		{
			if (instance == null || inactive.Contains(instance)) return;
			Transform prefab;
			bool ours = spawned.TryGetValue(instance, out prefab);
			spawned.Remove(instance);
			inactive.Add(instance);
			NextLife(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			// An object the pool did not spawn (placed in the scene) is only deactivated.
			if (!ours) return;
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free)) {
				free = new List<Transform>();
				despawned[prefab] = free;
			}
			free.Add(instance);
		}

		/// <summary>
		/// Despawns the instance after seconds of game time, unless it is despawned before.
		/// </summary>
		public void Despawn(Transform instance, float seconds)
		{
			if (instance == null) return;
			if (seconds <= 0f) {
				Despawn(instance);
				return;
			}
			int life;
			lives.TryGetValue(instance, out life);
			PoolRunner.Schedule(seconds, () => {
				int now;
				lives.TryGetValue(instance, out now);
				if (now == life) Despawn(instance);
			});
		}

		void NextLife(Transform instance)
		{
			int n;
			lives.TryGetValue(instance, out n);
			lives[instance] = n + 1;
		}
	}

	/// <summary>
	/// The hidden object that runs delayed despawns in the frame loop.
	/// </summary>
	public class PoolRunner : MonoBehaviour
	{
		static PoolRunner runner;
		readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

		internal static void Schedule(float seconds, Action action)
		{
			// Recreated after Engine.Reset has destroyed everything, with nothing pending from before.
			if (runner == null) {
				GameObject go = new GameObject("PoolManager");
				runner = go.AddComponent<PoolRunner>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			runner.pending.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
		}

		void Update()
		{
			for (int i = 0; i < pending.Count; i++) {
				if (pending[i].Key > Time.time) continue;
				Action a = pending[i].Value;
				pending.RemoveAt(i--);
				try {
					a();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
