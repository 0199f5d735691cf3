// Stand-in for Unity's ParticleSystem (plain state: play/stop/pause, emitted particles with their lifetime; nothing is simulated or drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public sealed class ParticleSystem : Component {

		/// <summary>One particle collision, as GetCollisionEvents hands it out.</summary>
		public struct CollisionEvent {
			Vector3 m_Intersection;
			Vector3 m_Normal;
			Vector3 m_Velocity;
			Collider m_Collider;

			/// <summary>For the host and tests that feed collisions (Internal_SetCollisionEvents).</summary>
			public CollisionEvent(Vector3 intersection, Vector3 normal, Vector3 velocity, Collider collider) {
				m_Intersection = intersection;
				m_Normal = normal;
				m_Velocity = velocity;
				m_Collider = collider;
			}

			public Vector3 intersection { get { return m_Intersection; } }
			public Vector3 normal { get { return m_Normal; } }
			public Vector3 velocity { get { return m_Velocity; } }
			public Collider collider { get { return m_Collider; } }
		}

		enum State { Stopped, Playing, Paused }

		[SerializeField] internal float m_Duration = 5f;
		[SerializeField] internal bool m_Loop = true;
		[SerializeField] internal bool m_PlayOnAwake = true;
		[SerializeField] internal float m_StartDelay;
		[SerializeField] internal float m_StartLifetime = 5f;
		[SerializeField] internal float m_StartSpeed = 5f;
		[SerializeField] internal float m_StartSize = 1f;
		[SerializeField] internal float m_StartRotation;
		[SerializeField] internal Color m_StartColor = new Color(1f, 1f, 1f, 1f);
		[SerializeField] internal float m_EmissionRate = 10f;
		[SerializeField] internal bool m_EnableEmission = true;
		[SerializeField] internal float m_GravityModifier;
		[SerializeField] internal float m_PlaybackSpeed = 1f;
		[SerializeField] internal int m_MaxParticles = 1000;
		[SerializeField] internal ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;

		// Runtime state: not copied by Instantiate.
		[NonSerialized] State state = State.Stopped;
		[NonSerialized] float playStart;        // Time.time the current play began (shifted on resume)
		[NonSerialized] float pausedElapsed;
		[NonSerialized] List<float> deaths;     // Time.time at which each emitted particle dies
		[NonSerialized] Dictionary<GameObject, CollisionEvent[]> collisions;

		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		/// <summary>Kept as state; the stand-in starts a system only through Play.</summary>
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startRotation { get { return m_StartRotation; } set { m_StartRotation = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float gravityModifier { get { return m_GravityModifier; } set { m_GravityModifier = value; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
		public ParticleSystemSimulationSpace simulationSpace { get { return m_SimulationSpace; } set { m_SimulationSpace = value; } }

		float Elapsed() {
			if (state == State.Paused) return pausedElapsed;
			if (state == State.Playing) return (Time.time - playStart) * m_PlaybackSpeed;
			return 0f;
		}

		// A system that does not loop ends once its duration and the last particles' lifetime have passed.
		void Refresh() {
			if (state == State.Playing && !m_Loop && Elapsed() > m_Duration + m_StartDelay + m_StartLifetime) state = State.Stopped;
		}

		public bool isPlaying {
			get { Refresh(); return state == State.Playing; }
		}

		public bool isPaused {
			get { return state == State.Paused; }
		}

		public bool isStopped {
			get { Refresh(); return state == State.Stopped; }
		}

		/// <summary>Seconds into the current cycle.</summary>
		public float time {
			get {
				Refresh();
				float t = Elapsed();
				if (m_Duration <= 0f) return 0f;
				return m_Loop ? t % m_Duration : Mathf.Min(t, m_Duration);
			}
			set {
				if (state == State.Paused) pausedElapsed = value;
				else if (state == State.Playing) playStart = Time.time - value / (m_PlaybackSpeed == 0f ? 1f : m_PlaybackSpeed);
			}
		}

		/// <summary>Particles made by Emit that are still alive.</summary>
		public int particleCount {
			get {
				if (deaths == null) return 0;
				float now = Time.time;
				deaths.RemoveAll(d => d <= now);
				return deaths.Count;
			}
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
			foreach (ParticleSystem p in Systems(withChildren)) p.PlayOne();
		}

		void PlayOne() {
			Refresh();
			if (state == State.Playing) return;
			if (state == State.Paused) playStart = Time.time - pausedElapsed / (m_PlaybackSpeed == 0f ? 1f : m_PlaybackSpeed);
			else playStart = Time.time;
			state = State.Playing;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) p.state = State.Stopped;
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) {
				p.Refresh();
				if (p.state == State.Playing) {
					p.pausedElapsed = p.Elapsed();
					p.state = State.Paused;
				}
			}
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) if (p.deaths != null) p.deaths.Clear();
		}

		/// <summary>Adds count particles that live startLifetime seconds (up to maxParticles alive).</summary>
		public void Emit(int count) {
			if (deaths == null) deaths = new List<float>();
			int alive = particleCount;
			int n = Math.Max(0, Math.Min(count, m_MaxParticles - alive));
			float death = Time.time + m_StartLifetime;
			for (int i = 0; i < n; i++) deaths.Add(death);
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren) {
			foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying || p.particleCount > 0) return true;
			return false;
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

		/// <summary>Host/test API: the collision events with go that GetCollisionEvents returns from now on.</summary>
		public void Internal_SetCollisionEvents(GameObject go, params CollisionEvent[] events) {
			if (collisions == null) collisions = new Dictionary<GameObject, CollisionEvent[]>();
			if (events == null || events.Length == 0) collisions.Remove(go);
			else collisions[go] = (CollisionEvent[])events.Clone();
		}
	}
}
