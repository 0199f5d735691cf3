// Stand-in for Unity's RectTransform, RectTransformUtility, Canvas and CanvasGroup (layout maths only, no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// The Transform of a UI element. localPosition (held by Transform) is the truth; anchoredPosition is derived from it:
	// localPosition.xy = the parent's rect min + the parent's rect size * Lerp(anchorMin, anchorMax, pivot) + anchoredPosition.
	// Changing sizeDelta, anchors or pivot keeps the anchoredPosition of this element and of the elements below it, as in Unity.
	public class RectTransform : Transform {
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin {
			get { return m_AnchorMin; }
			set { Change(() => m_AnchorMin = value); }
		}

		public Vector2 anchorMax {
			get { return m_AnchorMax; }
			set { Change(() => m_AnchorMax = value); }
		}

		public Vector2 sizeDelta {
			get { return m_SizeDelta; }
			set { Change(() => m_SizeDelta = value); }
		}

		public Vector2 pivot {
			get { return m_Pivot; }
			set { Change(() => m_Pivot = value); }
		}

		// The pivot's position relative to the anchors' reference point, in the parent's local units.
		public Vector2 anchoredPosition {
			get {
				Vector3 lp = localPosition;
				Vector2 r = AnchorReference();
				return new Vector2(lp.x - r.x, lp.y - r.y);
			}
			set {
				Vector2 r = AnchorReference();
				Vector3 lp = localPosition;
				localPosition = new Vector3(r.x + value.x, r.y + value.y, lp.z);
			}
		}

		// The element's rectangle in its own local units, the pivot at (0,0).
		public Rect rect {
			get {
				Vector2 size = RectSize();
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		// Bottom-left, top-left, top-right, bottom-right of rect in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			if (fourCornersArray == null || fourCornersArray.Length < 4) {
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
		}

		// ---- internals ----

		Vector2 RectSize() {
			Vector2 ps = ParentRect().size;
			return new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
				ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
		}

		// The parent's rect; a parent that is no RectTransform counts as a zero rect at its origin.
		Rect ParentRect() {
			RectTransform p = parent as RectTransform;
			if (p == null) return new Rect(0f, 0f, 0f, 0f);
			Canvas.Internal_SyncOn(p);
			return p.rect;
		}

		Vector2 AnchorReference() {
			Rect pr = ParentRect();
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
		}

		// Applies a change of this element's size, anchors or pivot, keeping the anchored positions of this element
		// and of the elements whose anchor reference moves with it.
		void Change(Action apply) {
			var saved = new List<KeyValuePair<RectTransform, Vector2>>();
			saved.Add(new KeyValuePair<RectTransform, Vector2>(this, anchoredPosition));
			SaveChildren(this, saved);
			apply();
			foreach (var kv in saved) kv.Key.anchoredPosition = kv.Value;
		}

		static void SaveChildren(RectTransform rt, List<KeyValuePair<RectTransform, Vector2>> saved) {
			int n = rt.childCount;
			for (int i = 0; i < n; i++) {
				RectTransform c = rt.GetChild(i) as RectTransform;
				if (c == null) continue;
				saved.Add(new KeyValuePair<RectTransform, Vector2>(c, c.anchoredPosition));
				// A stretched child changes size with its parent, so its own children's references move too.
				if (c.m_AnchorMin != c.m_AnchorMax) SaveChildren(c, saved);
			}
		}

		// Sets the layout of a root screen-space canvas (its size, pivot, anchors), keeping the children's anchored positions.
		internal void Internal_SetCanvasLayout(Vector2 size, Vector3 worldPosition, float scale) {
			var saved = new List<KeyValuePair<RectTransform, Vector2>>();
			SaveChildren(this, saved);
			m_AnchorMin = Vector2.zero;
			m_AnchorMax = Vector2.zero;
			m_Pivot = new Vector2(0.5f, 0.5f);
			m_SizeDelta = size;
			rotation = Quaternion.identity;
			localScale = new Vector3(scale, scale, scale);
			position = worldPosition;
			foreach (var kv in saved) kv.Key.anchoredPosition = kv.Value;
		}

		internal bool Internal_HasCanvasLayout(Vector2 size, Vector3 worldPosition, float scale) {
			return m_SizeDelta == size && m_AnchorMin == Vector2.zero && m_AnchorMax == Vector2.zero
				&& m_Pivot == new Vector2(0.5f, 0.5f) && position == worldPosition
				&& localScale == new Vector3(scale, scale, scale) && rotation == Quaternion.identity;
		}
	}

	public static class RectTransformUtility {
		// A ray from the screen point: from the camera, or (no camera: screen-space overlay) straight into the screen.
		static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) {
			if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
			return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
		}

		// The point on the plane of rect where the screen point's ray meets it.
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
			worldPoint = Vector3.zero;
			if (rect == null) return false;
			Ray ray = ScreenPointToRay(cam, screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			// An overlay element is hit wherever its plane lies; a camera does not see behind itself.
			if (cam != null && t < 0f) return false;
			worldPoint = ray.origin + ray.direction * t;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			Vector2 local;
			if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
			Rect r = rect.rect;
			return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
		}
	}

	public enum RenderMode {
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	// A root canvas in screen space (overlay, or camera mode without a camera) lies on the screen: its RectTransform is
	// sized Screen.width x Screen.height / scaleFactor, pivot in the middle, world position (Screen.width/2, Screen.height/2, 0),
	// scale scaleFactor; so the world position of the UI below it is in screen pixels. A world-space canvas stays where it is put.
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour {
		[SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] Camera m_Camera;
		[SerializeField] int m_SortingOrder;
		[SerializeField] float m_ScaleFactor = 1f;

		public RenderMode renderMode {
			get { return m_RenderMode; }
			set { m_RenderMode = value; Internal_Sync(); }
		}

		public int sortingOrder {
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		Canvas ParentCanvas() {
			for (Transform t = transform.parent; t != null; t = t.parent) {
				Canvas c = t.GetComponent<Canvas>();
				if (c != null) return c;
			}
			return null;
		}

		// Screen space without a camera: the screen pixel is the world unit.
		internal bool Internal_IsOnScreen {
			get { return m_RenderMode == RenderMode.ScreenSpaceOverlay || (m_RenderMode == RenderMode.ScreenSpaceCamera && m_Camera == null); }
		}

		// The camera through which the UI of this (root) canvas is seen; null for screen space without a camera.
		internal Camera Internal_EventCamera {
			get {
				if (Internal_IsOnScreen) return null;
				if (m_RenderMode == RenderMode.ScreenSpaceCamera) return m_Camera;
				return m_Camera != null ? m_Camera : Camera.main;
			}
		}

		bool syncing;

		// Lays a root screen-space canvas on the screen (see above); nothing for other canvases.
		internal void Internal_Sync() {
			if (syncing || !Internal_IsOnScreen) return;
			RectTransform rt = transform as RectTransform;
			if (rt == null || ParentCanvas() != null) return;
			float s = m_ScaleFactor;
			Vector2 size = new Vector2(Screen.width / s, Screen.height / s);
			Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			if (rt.Internal_HasCanvasLayout(size, pos, s)) return;
			syncing = true;
			try {
				rt.Internal_SetCanvasLayout(size, pos, s);
			} finally {
				syncing = false;
			}
		}

		// Called when a RectTransform reads its parent's rect: a canvas there is laid on the screen first.
		internal static void Internal_SyncOn(RectTransform rt) {
			List<Component> comps = rt.gameObject.components;
			for (int i = 0; i < comps.Count; i++) {
				Canvas c = comps[i] as Canvas;
				if (c != null) { c.Internal_Sync(); return; }
			}
		}
	}

	// Fades and blocks a part of the UI: its alpha multiplies the alphas below it; blocksRaycasts false lets the pointer
	// through; interactable false makes the Selectables below it inert. ignoreParentGroups ends the effect of groups above.
	public class CanvasGroup : Component {
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha {
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts {
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}

		public bool ignoreParentGroups {
			get { return m_IgnoreParentGroups; }
			set { m_IgnoreParentGroups = value; }
		}
	}
}
