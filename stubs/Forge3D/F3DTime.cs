// Stand-in for Forge3D's F3DTime timers (plain: game-time timers ticked by a runner object it makes itself).
using System;
using System.Collections.Generic;
using UnityEngine;

public class F3DTime {

    public static readonly F3DTime time = new F3DTime();

    class Timer {
        public int id;
        public float interval;
        public float due;
        public int count;       // shots left; 0 means until removed
        public Action action;
        public bool removed;
    }

    /// <summary>
    /// Ticks the timers once a frame. It survives scene loads; when it is gone (the world was
    /// reset) the timers of that world go with it.
    /// </summary>
    public class Runner : MonoBehaviour {
        void Update() {
            time.Tick();
        }
    }

    readonly List<Timer> timers = new List<Timer>();
    Runner runner;
    int lastId;

    /// <summary>
    /// Calls action count times, one every seconds of game time, then forgets it.
    /// </summary>
    public int AddTimer(float seconds, int count, Action action) {
        return Add(seconds, Math.Max(count, 1), action);
    }

    /// <summary>
    /// Calls action every seconds of game time until RemoveTimer.
    /// </summary>
    public int AddTimer(float seconds, Action action) {
        return Add(seconds, 0, action);
    }

    /// <summary>
    /// Unknown or finished ids do nothing.
    /// </summary>
    public void RemoveTimer(int id) {
        for (int i = 0; i < timers.Count; i++) {
            if (timers[i].id == id) {
                timers[i].removed = true;
                timers.RemoveAt(i);
                return;
            }
        }
    }

    int Add(float seconds, int count, Action action) {
        if (!runner) {
            if (!ReferenceEquals(runner, null)) {
                timers.Clear();
            }
            GameObject go = new GameObject("F3DTime");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        lastId++;
        if (lastId <= 0) {
            lastId = 1;
        }
        Timer t = new Timer();
        t.id = lastId;
        t.interval = seconds;
        t.due = Time.time + seconds;
        t.count = count;
        t.action = action;
        timers.Add(t);
        return t.id;
    }

    void Tick() {
        float now = Time.time;
        foreach (Timer t in timers.ToArray()) {
            while (!t.removed && now >= t.due) {
                t.due += t.interval;
                if (t.count > 0 && --t.count == 0) {
                    RemoveTimer(t.id);
                }
                try {
                    t.action();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
                if (t.interval <= 0f) {
                    break;
                }
            }
        }
    }
}
