// Stand-in for Unity's uGUI graphics and controls (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the editor's UnityEventTools (state only, no drawing).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI {

	// Something drawn on a canvas; an enabled one with raycastTarget is what the pointer hits (see EventSystem).
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget {
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Image : MaskableGraphic {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// 0..1, as Unity clamps it.
		public float fillAmount {
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";

		// Never null: null is stored as the empty string, as in Unity.
		public virtual string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	// A control. It takes the pointer's down/up/enter/exit itself (so they do not go on to its parents, as in Unity).
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
		[SerializeField] bool m_Interactable = true;

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// Its own flag and those of the CanvasGroups above it (up to one that ignores its parent groups).
		public virtual bool IsInteractable() {
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			return true;
		}

		// Its look (normal, highlighted, pressed) is not modelled; taking the events is what matters.
		public virtual void OnPointerDown(PointerEventData eventData) {
		}

		public virtual void OnPointerUp(PointerEventData eventData) {
		}

		public virtual void OnPointerEnter(PointerEventData eventData) {
		}

		public virtual void OnPointerExit(PointerEventData eventData) {
		}
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent {
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get {
				if (m_OnClick == null) m_OnClick = new ButtonClickedEvent();
				return m_OnClick;
			}
			set { m_OnClick = value; }
		}

		// A left click on an active, interactable button invokes onClick.
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// How a persistent call is made: with the event's own arguments, with none, or with the stored argument.
	public enum PersistentListenerMode {
		EventDefined,
		Void,
		Object,
		Int,
		Float,
		String,
		Bool
	}

	[Serializable]
	internal class ArgumentCache {
		[SerializeField] public Object m_ObjectArgument;
		[SerializeField] public int m_IntArgument;
		[SerializeField] public float m_FloatArgument;
		[SerializeField] public string m_StringArgument = "";
		[SerializeField] public bool m_BoolArgument;
	}

	// A call set up in the scene (Unity's editor-made listener): a method of an object by name. Instantiate copies it,
	// re-pointed to the copied object when the target lies inside the copied hierarchy.
	[Serializable]
	internal class PersistentCall {
		[SerializeField] public Object m_Target;
		[SerializeField] public string m_MethodName = "";
		[SerializeField] public PersistentListenerMode m_Mode;
		[SerializeField] public ArgumentCache m_Arguments = new ArgumentCache();

		// Only while running; not copied.
		[NonSerialized] Type cachedType;
		[NonSerialized] MethodInfo cachedMethod;

		bool Matches(MethodInfo m, Type[] types) {
			ParameterInfo[] ps = m.GetParameters();
			if (m_Mode == PersistentListenerMode.Object) {
				// Any parameter of a UnityEngine.Object type that takes the stored object (or null).
				if (ps.Length != 1 || !typeof(Object).IsAssignableFrom(ps[0].ParameterType)) return false;
				return m_Arguments.m_ObjectArgument == null || ps[0].ParameterType.IsInstanceOfType(m_Arguments.m_ObjectArgument);
			}
			if (ps.Length != types.Length) return false;
			for (int i = 0; i < ps.Length; i++) {
				if (!ps[i].ParameterType.IsAssignableFrom(types[i])) return false;
			}
			return true;
		}

		Type[] ParameterTypes(Type[] eventTypes) {
			switch (m_Mode) {
			case PersistentListenerMode.EventDefined: return eventTypes;
			case PersistentListenerMode.Int: return new Type[] { typeof(int) };
			case PersistentListenerMode.Float: return new Type[] { typeof(float) };
			case PersistentListenerMode.String: return new Type[] { typeof(string) };
			case PersistentListenerMode.Bool: return new Type[] { typeof(bool) };
			default: return Type.EmptyTypes;
			}
		}

		MethodInfo Find(Type type, string name, Type[] types) {
			for (Type t = type; t != null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.ReturnType == typeof(void) && Matches(m, types)) return m;
				}
			}
			return null;
		}

		// A call whose target is gone (destroyed) is skipped, as in Unity.
		internal void Invoke(Type[] eventTypes, object[] eventArgs) {
			if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
			Type type = m_Target.GetType();
			if (cachedMethod == null || cachedType != type) {
				cachedType = type;
				cachedMethod = Find(type, m_MethodName, ParameterTypes(eventTypes));
			}
			if (cachedMethod == null) {
				Debug.LogError("Invalid method " + m_MethodName + " on " + type.Name + " for a persistent listener.");
				return;
			}
			object[] args;
			switch (m_Mode) {
			case PersistentListenerMode.EventDefined: args = eventArgs; break;
			case PersistentListenerMode.Object: args = new object[] { m_Arguments.m_ObjectArgument }; break;
			case PersistentListenerMode.Int: args = new object[] { m_Arguments.m_IntArgument }; break;
			case PersistentListenerMode.Float: args = new object[] { m_Arguments.m_FloatArgument }; break;
			case PersistentListenerMode.String: args = new object[] { m_Arguments.m_StringArgument }; break;
			case PersistentListenerMode.Bool: args = new object[] { m_Arguments.m_BoolArgument }; break;
			default: args = new object[0]; break;
			}
			try {
				cachedMethod.Invoke(m_Target, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}
	}

	[Serializable]
	internal class PersistentCallGroup {
		[SerializeField] public List<PersistentCall> m_Calls = new List<PersistentCall>();
	}

	// Persistent calls (set up in the scene, copied by Instantiate) run first, then the listeners added at run time
	// (AddListener; not copied by Instantiate, as in Unity).
	[Serializable]
	public abstract class UnityEventBase {
		[SerializeField] PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

		[NonSerialized] List<Delegate> m_RuntimeCalls;

		List<Delegate> RuntimeCalls {
			get {
				if (m_RuntimeCalls == null) m_RuntimeCalls = new List<Delegate>();
				return m_RuntimeCalls;
			}
		}

		internal List<PersistentCall> Internal_PersistentCalls {
			get {
				if (m_PersistentCalls == null) m_PersistentCalls = new PersistentCallGroup();
				if (m_PersistentCalls.m_Calls == null) m_PersistentCalls.m_Calls = new List<PersistentCall>();
				return m_PersistentCalls.m_Calls;
			}
		}

		internal abstract Type[] Internal_ArgumentTypes { get; }

		protected void AddCall(Delegate call) {
			if (call != null) RuntimeCalls.Add(call);
		}

		protected void InvokeAll(object[] args, Action<Delegate> runtimeCall) {
			foreach (PersistentCall pc in Internal_PersistentCalls.ToArray()) {
				if (pc != null) pc.Invoke(Internal_ArgumentTypes, args);
			}
			foreach (Delegate d in RuntimeCalls.ToArray()) runtimeCall(d);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		internal override Type[] Internal_ArgumentTypes { get { return Type.EmptyTypes; } }

		public void AddListener(UnityAction call) {
			AddCall(call);
		}

		public void Invoke() {
			InvokeAll(new object[0], d => ((UnityAction)d)());
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		internal override Type[] Internal_ArgumentTypes { get { return new Type[] { typeof(T0) }; } }

		public void AddListener(UnityAction<T0> call) {
			AddCall(call);
		}

		public void Invoke(T0 arg0) {
			InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
		}
	}
}

namespace UnityEditor.Events {
	using UnityEngine;
	using UnityEngine.Events;

	// The editor's way of wiring a scene's events (what the Inspector does): the call must be a method of a
	// UnityEngine.Object, e.g. AddPersistentListener(button.onClick, menu.StartDemo). Unlike AddListener, such a call is
	// copied by Instantiate and re-pointed to the copy of its target.
	public static class UnityEventTools {
		static PersistentCall Make(Delegate call, PersistentListenerMode mode) {
			if (call == null) throw new ArgumentNullException("call");
			Object target = call.Target as Object;
			if (target == null || call.Method.IsStatic)
				throw new ArgumentException("Could not register callback " + call.Method.Name + ": the target is not a UnityEngine.Object.");
			var pc = new PersistentCall();
			pc.m_Target = target;
			pc.m_MethodName = call.Method.Name;
			pc.m_Mode = mode;
			return pc;
		}

		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) {
			unityEvent.Internal_PersistentCalls.Add(Make(call, PersistentListenerMode.EventDefined));
		}

		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) {
			unityEvent.Internal_PersistentCalls.Add(Make(call, PersistentListenerMode.Void));
		}

		public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) {
			PersistentCall pc = Make(call, PersistentListenerMode.Bool);
			pc.m_Arguments.m_BoolArgument = argument;
			unityEvent.Internal_PersistentCalls.Add(pc);
		}
	}
}
