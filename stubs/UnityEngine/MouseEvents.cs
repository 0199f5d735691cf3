// Stand-in for Unity's OnMouse* messages: a ray from Camera.main through the mouse to the nearest collider, once a frame.
using System;
using System.Reflection;

namespace UnityEngine {

	internal static class MouseEvents {
		static GameObject s_Over;	// under the mouse last frame
		static GameObject s_Down;	// got OnMouseDown; gets OnMouseDrag, then OnMouseUp (and OnMouseUpAsButton)

		internal static void Internal_Reset() {
			s_Over = null;
			s_Down = null;
		}

		// The object hit: the collider's rigidbody's object if it has one, else the collider's (as Unity does).
		static GameObject HitObject() {
			Camera cam = Camera.main;
			if (cam == null) return null;
			Vector3 m = Input.mousePosition;
			if (m.x < 0f || m.y < 0f || m.x > cam.pixelWidth || m.y > cam.pixelHeight) return null;
			RaycastHit hit;
			float distance = cam.farClipPlane - cam.nearClipPlane;
			if (!Physics.Raycast(cam.ScreenPointToRay(m), out hit, distance, cam.cullingMask & Physics.DefaultRaycastLayers)) return null;
			Transform t = hit.transform;
			return t != null ? t.gameObject : null;
		}

		static void Send(GameObject go, string message) {
			if (go == null) return;
			try {
				go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		// Called by the frame loop after FixedUpdate and before Update.
		internal static void Internal_Dispatch() {
			GameObject hit = HitObject();

			if (Input.GetMouseButtonDown(0)) {
				s_Down = hit;
				Send(hit, "OnMouseDown");
			} else if (!Input.GetMouseButton(0)) {
				if (s_Down != null) {
					GameObject down = s_Down;
					s_Down = null;
					if (down == hit) Send(down, "OnMouseUpAsButton");
					Send(down, "OnMouseUp");
				}
			} else if (s_Down != null) {
				Send(s_Down, "OnMouseDrag");
			}

			if (hit == s_Over) {
				Send(hit, "OnMouseOver");
			} else {
				Send(s_Over, "OnMouseExit");
				Send(hit, "OnMouseEnter");
				Send(hit, "OnMouseOver");
			}
			s_Over = hit;
		}
	}
}
