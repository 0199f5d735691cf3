// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState (plain state: which clip plays and for how long; nothing is animated).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationClip : Object {
		/// <summary>Seconds. Settable so the host can give its blank clips a length.</summary>
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
	}

	public sealed class AnimationState {
		internal Animation owner;
		internal bool playing;
		float startTime;        // Time.time the state started (shifted when time is set)
		float m_Speed = 1f;

		public string name;
		public AnimationClip clip;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;

		public float length {
			get { return clip == null ? 0f : clip.length; }
		}

		WrapMode EffectiveWrap() {
			if (wrapMode != WrapMode.Default) return wrapMode;
			if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
			if (clip != null) return clip.wrapMode;
			return WrapMode.Default;
		}

		// A clip that plays once stops when its time passes its length.
		internal void Refresh() {
			if (!playing) return;
			WrapMode w = EffectiveWrap();
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return;
			float t = (Time.time - startTime) * m_Speed;
			if (t > length || t < 0f) playing = false;
		}

		internal void Start() {
			startTime = Time.time;
			playing = true;
		}

		public bool enabled {
			get { Refresh(); return playing; }
			set {
				Refresh();
				if (value && !playing) { playing = true; startTime = Time.time; }
				else if (!value) playing = false;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable {
		[SerializeField] internal AnimationClip m_Clip;
		[SerializeField] internal List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] internal List<string> m_ClipNames = new List<string>();
		[SerializeField] internal WrapMode m_WrapMode = WrapMode.Default;

		// Built on first use from the serialized clips, so a copied object has its own states.
		[NonSerialized] List<AnimationState> states;
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		List<AnimationState> States() {
			if (states == null) {
				states = new List<AnimationState>();
				if (m_Clips != null) {
					for (int i = 0; i < m_Clips.Count; i++) {
						if (m_Clips[i] == null) continue;
						string n = (m_ClipNames != null && i < m_ClipNames.Count && !string.IsNullOrEmpty(m_ClipNames[i])) ? m_ClipNames[i] : m_Clips[i].name;
						AddState(m_Clips[i], n);
					}
				}
				if (m_Clip != null && GetState(m_Clip.name) == null) AddState(m_Clip, m_Clip.name);
			}
			return states;
		}

		AnimationState GetState(string name) {
			foreach (AnimationState s in States()) if (s.name == name) return s;
			return null;
		}

		AnimationState AddState(AnimationClip c, string name) {
			AnimationState s = new AnimationState();
			s.owner = this;
			s.clip = c;
			s.name = name;
			states.Add(s);
			return s;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in States()) if (s.enabled) return true;
				return false;
			}
		}

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play() {
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode) {
			if (m_Clip == null) return false;
			return Play(m_Clip.name, mode);
		}

		/// <summary>Starts the named state from its beginning; false when no clip has that name.</summary>
		public bool Play(string animation) {
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode) {
			AnimationState s = GetState(animation);
			if (s == null) return false;
			foreach (AnimationState o in States()) {
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.playing = false;
			}
			s.Start();
			return true;
		}

		public IEnumerator GetEnumerator() {
			return States().ToArray().GetEnumerator();
		}
	}
}
