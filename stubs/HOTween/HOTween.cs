// Stand-in for HOTween (small working replacement): tweens run by a hidden runner object in the stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// The easing curves the game uses. EaseOutQuad is the default of a tween that names none.
	/// </summary>
	public enum EaseType { EaseOutQuad, EaseOutQuart, EaseInOutSine }

	public enum LoopType { Restart, Yoyo }

	/// <summary>
	/// Update runs on game time (Time.deltaTime); TimeScaleIndependentUpdate on real time, so it also runs while paused.
	/// </summary>
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public static class HOTween
	{
		static readonly List<TweenBase> tweens = new List<TweenBase>();
		static HOTweenRunner runner;
		// Set by Init: a new tween takes its properties over from older tweens of the same target.
		static bool overwrite;

		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverloading)
		{
			EnsureRunner();
			overwrite = allowOverloading;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (target == null) throw new ArgumentNullException("target");
			Tweener t = new Tweener(target, duration, parms ?? new TweenParms());
			Add(t);
			return t;
		}

		internal static void Add(TweenBase t)
		{
			EnsureRunner();
			if (!tweens.Contains(t)) tweens.Add(t);
		}

		internal static void Remove(TweenBase t)
		{
			tweens.Remove(t);
		}

		// The runner is gone after Engine.Reset (everything destroyed): the old tweens belonged to that world.
		static void EnsureRunner()
		{
			if (runner != null) return;
			tweens.Clear();
			overwrite = false;
			GameObject go = new GameObject("HOTween");
			runner = go.AddComponent<HOTweenRunner>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}

		// A new tween's properties stop being driven by older standalone tweens of the same target.
		internal static void Overwrite(Tweener fresh)
		{
			if (!overwrite) return;
			foreach (TweenBase t in tweens.ToArray()) {
				Tweener old = t as Tweener;
				if (old == null || old == fresh || old.killed || !old.started || !ReferenceEquals(old.target, fresh.target)) continue;
				old.DropProps(fresh);
			}
		}

		internal static void Update()
		{
			foreach (TweenBase t in tweens.ToArray()) {
				if (t.killed) continue;
				try {
					t.Step(t.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
				} catch (Exception e) {
					t.Kill();
					Debug.LogException(e);
				}
			}
		}

		internal static float Ease(EaseType ease, float t)
		{
			switch (ease) {
			case EaseType.EaseOutQuart:
				float u = 1f - t;
				return 1f - u * u * u * u;
			case EaseType.EaseInOutSine:
				return 0.5f - 0.5f * (float)Math.Cos(Math.PI * t);
			default:
				return 1f - (1f - t) * (1f - t);
			}
		}
	}

	/// <summary>
	/// The hidden object that advances every tween once per frame.
	/// </summary>
	public class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update();
		}
	}
}
