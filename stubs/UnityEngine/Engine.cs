// Part of the plain stand-in of Unity's API (not Unity): the host's side. The start and the tests drive the frame loop
// through this class; scenes are registered by the host as code that builds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 0.02f;
		public static bool quitRequested;
		internal static bool deferAwake;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static int pendingLevel = -1;
		internal static int loadedLevel;
		static AsyncOperation pendingAsync;

		public sealed class Invocation { public string method; public float at; public float rate; }
		internal sealed class Callbacks
		{
			public MethodInfo update, lateUpdate, fixedUpdate, onGUI, onPostRender, onPreRender, onRenderImage;
		}
		static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();
		static Callbacks CallbacksOf(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!callbackCache.TryGetValue(t, out Callbacks c)) {
				c = new Callbacks {
					update = Messages.FindMethod(t, "Update"), lateUpdate = Messages.FindMethod(t, "LateUpdate"),
					fixedUpdate = Messages.FindMethod(t, "FixedUpdate"), onGUI = Messages.FindMethod(t, "OnGUI"),
					onPostRender = Messages.FindMethod(t, "OnPostRender"), onPreRender = Messages.FindMethod(t, "OnPreRender"),
					onRenderImage = Messages.FindMethod(t, "OnRenderImage"),
				};
				callbackCache[t] = c;
			}
			return c;
		}

		// ---- host API ----
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			GameObject.all.Clear(); behaviours.Clear(); pendingAwake.Clear(); pendingDestroy.Clear(); scenes.Clear();
			pendingLevel = -1; pendingAsync = null; quitRequested = false; deferAwake = false;
			loadedLevel = 0;
			Time.Reset();
			Input.ResetAll();
			Screen.ResetAll();
			Resources.Clear();
			Application.ClearCallbacks();
			RenderStandIns.Reset();
			ParticleSystem.Internal_Reset();
		}
		public static void RegisterScene(int index, string name, Action build) { scenes[index] = (name, build); }
		public static void LoadScene(int index)
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.isPrefab) DestroyNow(go);
			loadedLevel = index;
			Build(scenes[index].build);
			foreach (GameObject go in GameObject.all.ToArray()) if (go.activeInHierarchy) Messages.Send(go, "OnLevelWasLoaded", index);
		}
		// Runs build with Awake held back until all of it is made, as when Unity loads a scene.
		public static void Build(Action build)
		{
			bool was = deferAwake;
			deferAwake = true;
			try { build(); } finally { deferAwake = was; }
			if (!was) FlushAwake();
		}
		// Takes a hierarchy out of the scene: an asset that Instantiate copies, never awake, never found.
		public static GameObject Prefab(GameObject root)
		{
			root.isPrefab = true;
			MarkPrefab(root.transform);
			return root;
		}
		static void MarkPrefab(Transform t)
		{
			GameObject.all.Remove(t.gameObject);
			foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) { pendingAwake.Remove(mb); behaviours.Remove(mb); }
			foreach (Transform ch in t.children) MarkPrefab(ch);
		}
		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameStep);
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		// ---- the frame ----
		public static void Step()
		{
			Time.Advance(FrameStep);
			Input.Internal_BeginFrame();
			RunStarts();
			// FixedUpdate runs exactly once per Step, on the same FrameStep as Update, unlike
			// Unity, which runs it zero or more times a frame on its own fixed timestep.
			foreach (MonoBehaviour mb in Live()) if (mb.callbacks.fixedUpdate != null) Call(mb, mb.callbacks.fixedUpdate, null);
			ParticleSystem.Internal_SendCollisions();
			Guard(MouseEvents.Internal_Dispatch);
			Guard(EventSystems.EventSystem.Internal_Dispatch);
			RunStarts();
			foreach (MonoBehaviour mb in Live()) if (mb.callbacks.update != null) Call(mb, mb.callbacks.update, null);
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.destroyed || !mb.awoken) continue;
				RunInvokes(mb);
				if (mb.coroutines.Count > 0) foreach (Coroutine co in mb.coroutines.ToArray()) if (!(co.waitingFor is WaitForEndOfFrame) && co.stepFrame != Time.frameCount) AdvanceCoroutine(mb, co);
			}
			foreach (MonoBehaviour mb in Live()) if (mb.callbacks.lateUpdate != null) Call(mb, mb.callbacks.lateUpdate, null);
			foreach (Camera cam in Camera.allCameras) {
				foreach (Component c in cam.gameObject.components) {
					if (!(c is MonoBehaviour mb) || !mb.enabled || !mb.started) continue;
					if (mb.callbacks.onPreRender != null) Call(mb, mb.callbacks.onPreRender, null);
					if (mb.callbacks.onPostRender != null) Call(mb, mb.callbacks.onPostRender, null);
					// OnRenderImage gets null for both its source and destination here, whereas
					// Unity passes real render textures.
					if (mb.callbacks.onRenderImage != null) Call(mb, mb.callbacks.onRenderImage, new object[] { null, null });
				}
			}
			foreach (MonoBehaviour mb in Live()) if (mb.callbacks.onGUI != null) Call(mb, mb.callbacks.onGUI, null);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.coroutines.Count > 0)
					foreach (Coroutine co in mb.coroutines.ToArray()) if (co.waitingFor is WaitForEndOfFrame) { co.waitingFor = null; AdvanceCoroutine(mb, co); }
			for (int i = 0; i < pendingDestroy.Count; i++) {
				if (pendingDestroy[i].at <= Time.time) { Object o = pendingDestroy[i].obj; pendingDestroy.RemoveAt(i--); if (o) DestroyNow(o); }
			}
			Input.Internal_EndFrame();
			LevelLoading();
		}

		static void LevelLoading()
		{
			if (pendingAsync != null) {
				// Loading progress is simulated rather than measured: it climbs by 0.3 a frame and
				// stops at 0.9. A request made during a Step reaches 0.3 at the end of that Step
				// and 0.6 at the end of the next. It reaches 0.9 at the end of the third, and if
				// allowSceneActivation is set the scene loads at that point.
				pendingAsync.progress = Mathf.Min(0.9f, pendingAsync.progress + 0.3f);
				if (pendingAsync.progress >= 0.9f && pendingAsync.allowSceneActivation) {
					AsyncOperation op = pendingAsync;
					pendingAsync = null;
					LoadScene(pendingLevel);
					pendingLevel = -1;
					op.progress = 1f; op.isDone = true;
				}
				return;
			}
			if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadScene(l); }
		}
		internal static void RequestLevel(int index) { pendingLevel = index; }
		internal static AsyncOperation RequestLevelAsync(int index)
		{
			pendingLevel = index;
			pendingAsync = new AsyncOperation();
			return pendingAsync;
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) yield return mb;
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
		}
		static void CallNamed(MonoBehaviour mb, string name)
		{
			MethodInfo m = Messages.FindMethod(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
		}

		// ---- lifecycle ----
		internal static void Register(MonoBehaviour mb)
		{
			mb.callbacks = CallbacksOf(mb);
			behaviours.Add(mb);
			pendingAwake.Add(mb);
		}
		internal static void FlushAwake()
		{
			while (pendingAwake.Count > 0) {
				MonoBehaviour[] list = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in list) {
					if (mb.destroyed || mb.awoken) continue;
					if (!mb.gameObject.activeInHierarchy) continue;
					mb.awoken = true;
					CallNamed(mb, "Awake");
				}
				foreach (MonoBehaviour mb in list)
					if (mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.enabledCalled) {
						mb.enabledCalled = true;
						CallNamed(mb, "OnEnable");
					}
			}
		}
		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray()) {
					if (mb.started || mb.destroyed || !mb.awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
					mb.started = true; any = true;
					CallNamed(mb, "Start");
				}
				if (!any) break;
			}
		}
		internal static void EnabledChanged(MonoBehaviour mb, bool value)
		{
			if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (value && !mb.enabledCalled) { mb.enabledCalled = true; CallNamed(mb, "OnEnable"); }
			else if (!value && mb.enabledCalled) { mb.enabledCalled = false; CallNamed(mb, "OnDisable"); }
		}
		internal static void ActivationChanged(GameObject go, bool active)
		{
			var list = new List<MonoBehaviour>();
			Collect(go.transform, list);
			if (active) {
				foreach (MonoBehaviour mb in list) if (!mb.awoken && !pendingAwake.Contains(mb)) pendingAwake.Add(mb);
				if (!deferAwake) FlushAwake();
				foreach (MonoBehaviour mb in list)
					if (mb.awoken && mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy) { mb.enabledCalled = true; CallNamed(mb, "OnEnable"); }
			} else {
				foreach (MonoBehaviour mb in list) {
					if (mb.enabledCalled) { mb.enabledCalled = false; CallNamed(mb, "OnDisable"); }
					mb.coroutines.Clear();
				}
			}
		}
		static void Collect(Transform t, List<MonoBehaviour> list)
		{
			foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			foreach (Transform ch in t.children) Collect(ch, list);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t) { pendingDestroy.Add((obj, Time.time + t)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				go.transform.destroyed = true;
				GameObject.all.Remove(go);
			} else if (obj is Component c) {
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb) {
					if (mb.enabledCalled && mb.gameObject.activeInHierarchy) { mb.enabledCalled = false; CallNamed(mb, "OnDisable"); }
					if (mb.awoken) CallNamed(mb, "OnDestroy");
					behaviours.Remove(mb);
					pendingAwake.Remove(mb);
					mb.coroutines.Clear();
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else obj.destroyed = true;
		}

		// ---- invokes and coroutines ----
		static void RunInvokes(MonoBehaviour mb)
		{
			if (mb.invokes.Count == 0) return;
			foreach (Invocation inv in mb.invokes.ToArray()) {
				if (Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
				if (inv.rate > 0) inv.at += inv.rate; else mb.invokes.Remove(inv);
				if (mb.gameObject.activeInHierarchy) CallNamed(mb, inv.method);
			}
		}
		internal static void AdvanceCoroutine(MonoBehaviour mb, Coroutine co)
		{
			if (co.done) { mb.coroutines.Remove(co); return; }
			object w = co.waitingFor;
			if (w is WaitForSeconds && Time.time < co.resumeAt) return;
			if (w is Coroutine other && !other.done) return;
			if (w is AsyncOperation op && !op.isDone) return;
			co.waitingFor = null;
			co.stepFrame = Time.frameCount;
			while (co.stack.Count > 0) {
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
				co.waitingFor = y;
				if (y is Coroutine c2 && c2.done) { co.waitingFor = null; continue; }
				return;
			}
			co.done = true;
			mb.coroutines.Remove(co);
		}
	}
}
