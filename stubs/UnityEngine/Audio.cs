// Stand-in for Unity's AudioSource, AudioClip and AudioListener (plain state: what plays and for how long; no sound).
using System;

namespace UnityEngine {

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object {
		/// <summary>Seconds. Settable so the host can give its blank clips a length.</summary>
		public float length;
		public int samples;
		public int frequency = 44100;
		public int channels = 1;

		public AudioClip() {
			name = "";
		}

		public bool isReadyToPlay {
			get { return true; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return Create(name, lengthSamples, channels, frequency, stream);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour {
		enum State { Stopped, Playing, Paused }

		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal bool m_Loop;
		[SerializeField] internal float m_Volume = 1f;
		[SerializeField] internal float m_Pitch = 1f;
		[SerializeField] internal bool m_Mute;
		[SerializeField] internal bool m_PlayOnAwake = true;

		public float spatialBlend;
		public float panLevel = 1f;
		public float pan;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public int priority = 128;
		public bool ignoreListenerPause;
		public bool ignoreListenerVolume;
		public bool bypassEffects;

		// Playback runs on unscaled time: pausing the game (timeScale 0) does not pause sound.
		[NonSerialized] State state = State.Stopped;
		[NonSerialized] float startReal;        // Time.unscaledTime at position 0 of the current play
		[NonSerialized] float pausedPosition;
		[NonSerialized] float oneShotsUntil = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		/// <summary>Kept as state; the stand-in starts a source only through Play.</summary>
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		float Position() {
			if (state == State.Paused) return pausedPosition;
			if (state == State.Playing) return (Time.unscaledTime - startReal) * Mathf.Abs(m_Pitch);
			return 0f;
		}

		// A clip that does not loop ends when its length has passed; a looping one plays until stopped.
		void Refresh() {
			if (state == State.Playing && (m_Clip == null || (!m_Loop && Position() > m_Clip.length))) state = State.Stopped;
			if (state != State.Stopped && (!enabled || gameObject == null || !gameObject.activeInHierarchy)) {
				state = State.Stopped;
				oneShotsUntil = -1f;
			}
		}

		/// <summary>True from Play until Stop or Pause (or the end of a clip that does not loop), and while one-shots sound.</summary>
		public bool isPlaying {
			get {
				Refresh();
				if (state == State.Playing) return true;
				return oneShotsUntil >= 0f && Time.unscaledTime <= oneShotsUntil && enabled && gameObject != null && gameObject.activeInHierarchy;
			}
		}

		/// <summary>Seconds into the clip.</summary>
		public float time {
			get {
				Refresh();
				float p = Position();
				if (m_Clip != null && m_Loop && m_Clip.length > 0f) p %= m_Clip.length;
				return p;
			}
			set {
				if (state == State.Paused) pausedPosition = value;
				else if (state == State.Playing) startReal = Time.unscaledTime - value / (m_Pitch == 0f ? 1f : Mathf.Abs(m_Pitch));
			}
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

		public void Play(ulong delay) {
			Play();
		}

		public void PlayOneShot(AudioClip clip) {
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null) return;
			float end = Time.unscaledTime + (m_Pitch == 0f ? clip.length : clip.length / Mathf.Abs(m_Pitch));
			if (end > oneShotsUntil) oneShotsUntil = end;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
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
			startReal = Time.unscaledTime - pausedPosition / (m_Pitch == 0f ? 1f : Mathf.Abs(m_Pitch));
			state = State.Playing;
		}

		public void Stop() {
			state = State.Stopped;
			pausedPosition = 0f;
			oneShotsUntil = -1f;
		}
	}

	public sealed class AudioListener : Behaviour {
		static float s_Volume = 1f;
		static bool s_Pause;

		public static float volume {
			get { return s_Volume; }
			set { s_Volume = value; }
		}

		public static bool pause {
			get { return s_Pause; }
			set { s_Pause = value; }
		}

		internal static void Internal_Reset() {
			s_Volume = 1f;
			s_Pause = false;
		}
	}
}
