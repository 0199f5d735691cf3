// Stand-in for Unity's EventSystem, pointer events and EventTrigger (UnityEngine.EventSystems): the mouse of Input hit-tested against the UI's rects, events as the standalone input module sends them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {

	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void OnEnable() {
		}

		protected virtual void OnDisable() {
		}

		// Enabled and on an active object.
		public virtual bool IsActive() {
			return enabled && gameObject.activeInHierarchy;
		}
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {
		}
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton {
			Left = 0,
			Right = 1,
			Middle = 2
		}

		GameObject m_PointerPress;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
			eligibleForClick = false;
			position = Vector2.zero;
			delta = Vector2.zero;
			pressPosition = Vector2.zero;
			dragging = false;
		}
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		// The object that got the press (its down handler, else its click handler).
		public GameObject pointerPress {
			get { return m_PointerPress; }
			set { m_PointerPress = value; }
		}

		public bool IsPointerMoving() {
			return delta.sqrMagnitude > 0f;
		}
	}

	public interface IEventSystemHandler {
	}

	public interface IPointerEnterHandler : IEventSystemHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler {
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler {
		void OnDrag(PointerEventData eventData);
	}

	// Unity's values. The pointer kinds fire; the selection and navigation kinds (no keyboard navigation here) never do.
	public enum EventTriggerType {
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		Scroll = 7,
		UpdateSelected = 8,
		Select = 9,
		Deselect = 10,
		Move = 11,
		InitializePotentialDrag = 12,
		BeginDrag = 13,
		EndDrag = 14,
		Submit = 15,
		Cancel = 16
	}

	// Calls the entries of the event's kind. It takes every pointer event, so none of them goes on to its parents.
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, IDragHandler {

		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> {
		}

		[Serializable]
		public class Entry {
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		// Unity 4.6's name; triggers is the later one, the same list.
		public List<Entry> delegates = new List<Entry>();

		public List<Entry> triggers {
			get {
				if (delegates == null) delegates = new List<Entry>();
				return delegates;
			}
			set { delegates = value; }
		}

		void Execute(EventTriggerType id, BaseEventData eventData) {
			foreach (Entry e in triggers.ToArray()) {
				if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
	}

	// The scene's event system. While one is enabled, the frame loop's Internal_Dispatch sends the mouse's events (Input:
	// mousePosition, buttons 0..2) to the topmost UI element under it. No GraphicRaycaster or input
	// module components are needed: every enabled Graphic with raycastTarget on an enabled canvas is a target.
	public class EventSystem : UIBehaviour {
		static EventSystem s_Current;

		[SerializeField] int m_DragThreshold = 5;

		public int pixelDragThreshold {
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		protected override void OnEnable() {
			base.OnEnable();
			if (s_Current == null) {
				s_Current = this;
			} else if (s_Current != this) {
				Debug.LogWarning("Multiple EventSystems in scene... this is not supported");
			}
		}

		protected override void OnDisable() {
			if (s_Current == this) s_Current = null;
			base.OnDisable();
		}

		// ---- Pointer dispatch (the standalone input module's mouse part) ----

		static EventSystem s_Owner;
		static PointerEventData[] s_Buttons;
		static GameObject s_Enter;
		static readonly List<GameObject> s_Hovered = new List<GameObject>();
		static Vector2 s_LastPosition;
		static bool s_HasLastPosition;

		static void ResetState() {
			s_Owner = null;
			s_Buttons = null;
			s_Enter = null;
			s_Hovered.Clear();
			s_HasLastPosition = false;
		}

		// Called by the frame loop once a frame, after Input is latched and before Update.
		internal static void Internal_Dispatch() {
			EventSystem es = s_Current;
			if (es == null || !es.IsActive()) {
				if (s_Owner != null) ResetState();
				return;
			}
			if (!ReferenceEquals(s_Owner, es)) {
				ResetState();
				s_Owner = es;
				s_Buttons = new PointerEventData[3];
				for (int b = 0; b < 3; b++) {
					s_Buttons[b] = new PointerEventData(es);
					s_Buttons[b].button = (PointerEventData.InputButton)b;
				}
			}

			Vector3 mp = Input.mousePosition;
			Vector2 pos = new Vector2(mp.x, mp.y);
			Vector2 delta = s_HasLastPosition ? pos - s_LastPosition : Vector2.zero;
			s_LastPosition = pos;
			s_HasLastPosition = true;

			GameObject over = Raycast(pos);

			for (int b = 0; b < 3; b++) {
				PointerEventData d = s_Buttons[b];
				d.position = pos;
				d.delta = delta;
			}

			PointerEventData left = s_Buttons[0];
			ProcessPress(0, left, over);
			HandlePointerExitAndEnter(left, over);
			ProcessDrag(left, es);
			for (int b = 1; b < 3; b++) {
				ProcessPress(b, s_Buttons[b], over);
				ProcessDrag(s_Buttons[b], es);
			}
		}

		static void ProcessPress(int button, PointerEventData d, GameObject over) {
			if (Input.GetMouseButtonDown(button)) {
				d.eligibleForClick = true;
				d.delta = Vector2.zero;
				d.dragging = false;
				d.pressPosition = d.position;

				if (s_Enter != over) HandlePointerExitAndEnter(d, over);

				// The press goes to the first down handler up the hierarchy, else to what would take the click.
				GameObject newPressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(d));
				if (newPressed == null) newPressed = GetEventHandler<IPointerClickHandler>(over);

				d.pointerPress = newPressed;

				d.pointerDrag = GetEventHandler<IDragHandler>(over);
			}

			if (Input.GetMouseButtonUp(button)) {
				Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));

				// A click when released over what took the press.
				GameObject upHandler = GetEventHandler<IPointerClickHandler>(over);
				if (d.pointerPress != null && d.pointerPress == upHandler && d.eligibleForClick) {
					Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
				}

				d.eligibleForClick = false;
				d.pointerPress = null;

				d.dragging = false;
				d.pointerDrag = null;

				// What was passed over while pressed gets its enter now.
				if (over != s_Enter) {
					HandlePointerExitAndEnter(d, null);
					HandlePointerExitAndEnter(d, over);
				}
			}
		}

		static void ProcessDrag(PointerEventData d, EventSystem es) {
			if (!d.IsPointerMoving() || d.pointerDrag == null) return;

			if (!d.dragging && (d.pressPosition - d.position).sqrMagnitude >= (float)es.pixelDragThreshold * es.pixelDragThreshold) {
				d.dragging = true;
			}

			if (d.dragging) {
				// A drag ends the press: no click after it.
				if (d.pointerPress != d.pointerDrag) {
					Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
					d.eligibleForClick = false;
					d.pointerPress = null;
				}
				Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
			}
		}

		// Exit to the old element and its parents up to the common parent, enter to the new one and its parents up to it.
		static void HandlePointerExitAndEnter(PointerEventData d, GameObject newEnter) {
			if (newEnter == null || s_Enter == null) {
				foreach (GameObject h in s_Hovered.ToArray()) Execute<IPointerExitHandler>(h, x => x.OnPointerExit(d));
				s_Hovered.Clear();
				if (newEnter == null) {
					s_Enter = null;
					return;
				}
			}

			if (s_Enter == newEnter && newEnter != null) return;

			GameObject commonRoot = FindCommonRoot(s_Enter, newEnter);

			if (s_Enter != null) {
				for (Transform t = s_Enter.transform; t != null; t = t.parent) {
					if (commonRoot != null && commonRoot.transform == t) break;
					GameObject g = t.gameObject;
					Execute<IPointerExitHandler>(g, x => x.OnPointerExit(d));
					s_Hovered.Remove(g);
				}
			}

			s_Enter = newEnter;
			if (newEnter != null) {
				for (Transform t = newEnter.transform; t != null && t.gameObject != commonRoot; t = t.parent) {
					GameObject g = t.gameObject;
					Execute<IPointerEnterHandler>(g, x => x.OnPointerEnter(d));
					s_Hovered.Add(g);
				}
			}
		}

		static GameObject FindCommonRoot(GameObject a, GameObject b) {
			if (a == null || b == null) return null;
			for (Transform ta = a.transform; ta != null; ta = ta.parent) {
				for (Transform tb = b.transform; tb != null; tb = tb.parent) {
					if (ta == tb) return ta.gameObject;
				}
			}
			return null;
		}

		// ---- ExecuteEvents ----

		static bool ShouldSend(Component c) {
			if (c == null) return false;
			Behaviour b = c as Behaviour;
			return b == null || (b.enabled && b.gameObject.activeInHierarchy);
		}

		static bool CanHandle<T>(GameObject go) where T : class, IEventSystemHandler {
			if (go == null) return false;
			foreach (Component c in go.components) {
				if (c is T && ShouldSend(c)) return true;
			}
			return false;
		}

		// The first object from go up the parents that has an enabled handler of T.
		static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler {
			if (go == null) return null;
			for (Transform t = go.transform; t != null; t = t.parent) {
				if (CanHandle<T>(t.gameObject)) return t.gameObject;
			}
			return null;
		}

		// Calls every enabled handler of T on go; an exception is logged and the others still run, as in Unity.
		static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler {
			if (go == null) return false;
			var handlers = new List<T>();
			foreach (Component c in go.components) {
				T h = c as T;
				if (h != null && ShouldSend(c)) handlers.Add(h);
			}
			foreach (T h in handlers) {
				try {
					call(h);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : class, IEventSystemHandler {
			GameObject target = GetEventHandler<T>(root);
			Execute(target, call);
			return target;
		}

		// ---- The raycast over the UI ----

		struct Hit {
			public GameObject go;
			public bool onScreen;
			public int sortingOrder;
			public int order;
		}

		// The topmost element under the screen point: screen-space canvases over the others, then the higher canvas
		// sortingOrder, then the later in hierarchy order (drawn later, so on top).
		static GameObject Raycast(Vector2 screenPoint) {
			var hits = new List<Hit>();
			int order = 0;
			foreach (GameObject go in GameObject.all.ToArray()) {
				if (go == null || go.transform.parent != null) continue;
				Collect(go.transform, null, false, screenPoint, ref order, hits);
			}
			if (hits.Count == 0) return null;
			Hit best = hits[0];
			for (int i = 1; i < hits.Count; i++) {
				Hit h = hits[i];
				if (h.onScreen != best.onScreen) { if (h.onScreen) best = h; continue; }
				if (h.sortingOrder != best.sortingOrder) { if (h.sortingOrder > best.sortingOrder) best = h; continue; }
				if (h.order > best.order) best = h;
			}
			return best.go;
		}

		static void Collect(Transform t, Canvas root, bool blocked, Vector2 screenPoint, ref int order, List<Hit> hits) {
			GameObject go = t.gameObject;
			if (go == null || !go.activeSelf) return;

			List<Component> comps = go.components;
			bool ignoreParents = false, blocks = true;
			for (int i = 0; i < comps.Count; i++) {
				Canvas canvas = comps[i] as Canvas;
				if (canvas != null) {
					// A disabled canvas draws nothing below it.
					if (!canvas.enabled) return;
					if (root == null) {
						root = canvas;
						canvas.Internal_Sync();
					}
				}
				CanvasGroup group = comps[i] as CanvasGroup;
				if (group != null) {
					if (group.ignoreParentGroups) ignoreParents = true;
					if (!group.blocksRaycasts) blocks = false;
				}
			}
			blocked = (blocked && !ignoreParents) || !blocks;

			if (root != null) {
				for (int i = 0; i < comps.Count; i++) {
					Graphic g = comps[i] as Graphic;
					if (g == null || !g.enabled) continue;
					order++;
					if (blocked || !g.raycastTarget) continue;
					RectTransform rt = g.rectTransform;
					if (rt == null) continue;
					Camera cam = root.Internal_EventCamera;
					if (cam == null && !root.Internal_IsOnScreen) continue;
					if (!RectTransformUtility.RectangleContainsScreenPoint(rt, screenPoint, cam)) continue;
					hits.Add(new Hit { go = go, onScreen = root.Internal_IsOnScreen, sortingOrder = root.sortingOrder, order = order });
				}
			}

			int n = t.childCount;
			for (int i = 0; i < n; i++) Collect(t.GetChild(i), root, blocked, screenPoint, ref order, hits);
		}
	}
}
