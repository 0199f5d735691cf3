// Stand-in for Unity's AudioSource, AudioClip and AudioListener (plain state: what plays and for how long; no sound).
using System;

namespace UnityEngine {

	public sealed class AudioClip : Object {
		/// <summary>Seconds. Settable so the host can give its blank clips a length.</summary>
		public float length;

		public AudioClip() {
			name = "";
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip c = new AudioClip();
			c.name = name;
			c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour {
		enum State { Stopped, Playing, Paused }

		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal bool m_Loop;
		[SerializeField] internal float m_Volume = 1f;

		// Playback runs on unscaled time: pausing the game (timeScale 0) does not pause sound.
		[NonSerialized] State state = State.Stopped;
		[NonSerialized] float startReal;        // Time.unscaledTime at position 0 of the current play
		[NonSerialized] float pausedPosition;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		float Position() {
			if (state == State.Paused) return pausedPosition;
			if (state == State.Playing) return Time.unscaledTime - startReal;
			return 0f;
		}

		// A clip that does not loop ends when its length has passed; a looping one plays until paused.
		void Refresh() {
			if (state == State.Playing && (m_Clip == null || (!m_Loop && Position() > m_Clip.length))) state = State.Stopped;
			if (state != State.Stopped && (!enabled || gameObject == null || !gameObject.activeInHierarchy)) state = State.Stopped;
		}

		/// <summary>True from Play until Pause (or the end of a clip that does not loop).</summary>
		public bool isPlaying {
			get { Refresh(); return state == State.Playing; }
		}

		/// <summary>Starts the clip from its beginning; after Pause it resumes where it was.</summary>
		public void Play() {
			if (m_Clip == null) return;
			Refresh();
			if (state == State.Paused) {
				UnPause();
				return;
			}
			startReal = Time.unscaledTime;
			state = State.Playing;
		}

		public void Pause() {
			Refresh();
			if (state == State.Playing) {
				pausedPosition = Position();
				state = State.Paused;
			}
		}

		public void UnPause() {
			if (state != State.Paused) return;
			startReal = Time.unscaledTime - pausedPosition;
			state = State.Playing;
		}
	}

	public sealed class AudioListener : Behaviour {
	}
}
