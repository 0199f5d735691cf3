using System;
using System.Collections.Generic;
using UnityEngine;

// FuryFramework's timers. FF.Time.AddTimer calls an action every given number of seconds of game
// time (nothing runs while Time.timeScale is 0), either a set number of times or until
// RemoveTimer. A hidden object, made on first use and kept across level loads, ticks them every
// frame, so timers can be added from any Awake.
namespace FF {

	public static class Time {

		class Timer {
			public int id;
			public float seconds;
			public int left;		//firings left; -1 repeats until removed
			public float elapsed;
			public Action action;
			public bool removed;
		}

		static List<Timer> timers = new List<Timer>();
		static int lastId;
		static Runner runner;

		/// <summary>
		/// Calls the action count times, one every seconds, then removes itself. Ids are never -1 or
		/// 0, which callers use for "no timer".
		/// </summary>
		public static int AddTimer(float seconds, int count, Action action) {
			return add(seconds, count > 0 ? count : 0, action);
		}

		/// <summary>
		/// Calls the action every seconds until the timer is removed.
		/// </summary>
		public static int AddTimer(float seconds, Action action) {
			return add(seconds, -1, action);
		}

		/// <summary>
		/// Unknown and finished ids do nothing.
		/// </summary>
		public static void RemoveTimer(int id) {
			for (int i = 0; i < timers.Count; i++) {
				if (timers[i].id == id) {
					timers[i].removed = true;
					timers.RemoveAt(i);
					return;
				}
			}
		}

		static int add(float seconds, int count, Action action) {
			ensureRunner();
			lastId++;
			if (lastId <= 0) {
				lastId = 1;
			}
			// A timer that is to fire no times is finished at once.
			if (count != 0 && action != null) {
				Timer t = new Timer();
				t.id = lastId;
				t.seconds = seconds;
				t.left = count;
				t.action = action;
				timers.Add(t);
			}
			return lastId;
		}

		static void ensureRunner() {
			if (runner != null) {
				return;
			}
			// The runner only goes when everything does (the host resets the engine); the timers
			// of that world go with it.
			if ((object)runner != null) {
				timers.Clear();
			}
			GameObject go = new GameObject("FF.Time");
			go.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}

		/// <summary>
		/// Timers added during a tick start counting on the next one. A timer whose owner object has
		/// been destroyed is dropped instead of fired.
		/// </summary>
		static void tick(float deltaTime) {
			foreach (Timer t in timers.ToArray()) {
				if (t.removed) {
					continue;
				}
				t.elapsed += deltaTime;
				// The small allowance keeps rounding from putting a firing off by a frame, e.g. five
				// steps of 0.02 summing to just under 0.1.
				while (!t.removed && t.elapsed >= t.seconds - 0.0001f) {
					t.elapsed -= t.seconds;
					UnityEngine.Object owner = t.action.Target as UnityEngine.Object;
					if ((object)owner != null && owner == null) {
						RemoveTimer(t.id);
						break;
					}
					if (t.left > 0 && --t.left == 0) {
						RemoveTimer(t.id);
					}
					try {
						t.action();
					}
					catch (Exception e) {
						Debug.LogException(e);
					}
					// A zero interval fires once a frame.
					if (t.seconds <= 0f) {
						break;
					}
				}
			}
		}

		public class Runner : MonoBehaviour {
			void Update() {
				tick(UnityEngine.Time.deltaTime);
			}
		}
	}
}
