// Stand-in for Unity's ParticleSystem (plain state: play/stop, and the collisions the host feeds; nothing is simulated or drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class ParticleSystem : Component {

		/// <summary>One particle collision, as GetCollisionEvents hands it out.</summary>
		public struct CollisionEvent {
			Vector3 m_Intersection;
			Vector3 m_Velocity;

			/// <summary>For the host and tests that feed collisions (Internal_SetCollisionEvents).</summary>
			public CollisionEvent(Vector3 intersection, Vector3 velocity) {
				m_Intersection = intersection;
				m_Velocity = velocity;
			}

			public Vector3 intersection { get { return m_Intersection; } }
			public Vector3 velocity { get { return m_Velocity; } }
		}

		// Runtime state: not copied by Instantiate. A system loops: it plays until stopped.
		[NonSerialized] bool playing;
		[NonSerialized] Dictionary<GameObject, CollisionEvent[]> collisions;

		public bool isPlaying {
			get { return playing; }
		}

		List<ParticleSystem> Systems(bool withChildren) {
			List<ParticleSystem> list = new List<ParticleSystem>();
			list.Add(this);
			if (withChildren) {
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != null && !list.Contains(p)) list.Add(p);
			}
			return list;
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) p.playing = true;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) p.playing = false;
		}

		/// <summary>Size an array must have to take every collision event of this system.</summary>
		public int safeCollisionEventSize {
			get {
				int n = 0;
				if (collisions != null) foreach (CollisionEvent[] e in collisions.Values) n = Math.Max(n, e.Length);
				return n;
			}
		}

		/// <summary>The collisions with go; none unless the host fed some through Internal_SetCollisionEvents.</summary>
		public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents) {
			CollisionEvent[] e;
			if (go == null || collisionEvents == null || collisions == null || !collisions.TryGetValue(go, out e)) return 0;
			int n = Math.Min(e.Length, collisionEvents.Length);
			Array.Copy(e, collisionEvents, n);
			return n;
		}

		/// <summary>Host/test API: the collision events with go of the next frame; the frame loop hands them to
		/// OnParticleCollision(go) of this system's scripts, when GetCollisionEvents returns them.</summary>
		public void Internal_SetCollisionEvents(GameObject go, params CollisionEvent[] events) {
			if (collisions == null) collisions = new Dictionary<GameObject, CollisionEvent[]>();
			if (events == null || events.Length == 0) collisions.Remove(go);
			else collisions[go] = (CollisionEvent[])events.Clone();
			if (!colliding.Contains(this)) colliding.Add(this);
		}

		static readonly List<ParticleSystem> colliding = new List<ParticleSystem>();

		// Frame loop: each fed collision reaches the scripts once.
		internal static void Internal_SendCollisions() {
			foreach (ParticleSystem p in colliding.ToArray()) {
				colliding.Remove(p);
				if (p.destroyed || !p.gameObject.activeInHierarchy) continue;
				foreach (GameObject go in new List<GameObject>(p.collisions.Keys)) Messages.Send(p.gameObject, "OnParticleCollision", go);
				p.collisions.Clear();
			}
		}

		internal static void Internal_Reset() { colliding.Clear(); }
	}
}
