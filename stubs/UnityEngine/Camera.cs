// Stand-in for Unity's Camera (plain, no rendering): its settings and the real perspective/orthographic projection maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic = false;
		public float orthographicSize = 5f;
		public bool hdr = false;
		public float depth = 0f;
		public int cullingMask = -1;

		[SerializeField] float m_Aspect;
		[SerializeField] bool m_AspectSet;

		// Screen.width / Screen.height unless set.
		public float aspect {
			get { return m_AspectSet ? m_Aspect : (float)pixelWidth / pixelHeight; }
			set { m_Aspect = value; m_AspectSet = true; }
		}

		// The camera renders to the whole virtual screen.
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		static Camera s_Main;

		static bool IsLive(Camera c) {
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// The first enabled camera on an active object tagged "MainCamera" (kept while it stays so).
		public static Camera main {
			get {
				if (IsLive(s_Main) && s_Main.CompareTag("MainCamera")) return s_Main;
				s_Main = null;
				foreach (Camera c in FindAll()) {
					if (c.CompareTag("MainCamera")) { s_Main = c; break; }
				}
				return s_Main;
			}
		}

		// The enabled cameras on active objects, by depth.
		public static Camera[] allCameras {
			get { return FindAll().OrderBy(c => c.depth).ToArray(); }
		}

		// The scene's cameras, found again each frame or when objects come or go (every renderer asks for them).
		static readonly List<Camera> s_All = new List<Camera>();
		static int s_AllFrame = -1, s_AllCount = -1;

		static List<Camera> FindAll() {
			if (s_AllFrame != Time.frameCount || s_AllCount != GameObject.all.Count || s_All.Exists(c => c == null)) {
				s_All.Clear();
				foreach (GameObject go in GameObject.all) {
					if (go == null) continue;
					foreach (Component comp in go.components) {
						if (comp is Camera c) s_All.Add(c);
					}
				}
				s_AllFrame = Time.frameCount;
				s_AllCount = GameObject.all.Count;
			}
			return s_All.FindAll(IsLive);
		}

		// ---- Projection. View space: x right, y up, z along transform.forward (depth). ----

		Vector3 ToView(Vector3 world) {
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}

		Vector3 FromView(Vector3 view) {
			Transform t = transform;
			return t.position + t.rotation * view;
		}

		float TanHalfFov() {
			return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
		}

		// x, y in 0..1 from the bottom-left; z = depth in front of the camera (negative behind, x and y then mirrored as in Unity).
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 v = ToView(position);
			float x, y;
			if (orthographic) {
				x = v.x / (orthographicSize * aspect);
				y = v.y / orthographicSize;
			} else if (Math.Abs(v.z) < 1e-7f) {
				x = 0f;
				y = 0f;
			} else {
				float th = TanHalfFov();
				x = v.x / (v.z * th * aspect);
				y = v.y / (v.z * th);
			}
			return new Vector3(0.5f + 0.5f * x, 0.5f + 0.5f * y, v.z);
		}

		// Pixels from the bottom-left; z = depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		// z = distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float x = position.x * 2f - 1f;
			float y = position.y * 2f - 1f;
			float z = position.z;
			if (orthographic) return FromView(new Vector3(x * orthographicSize * aspect, y * orthographicSize, z));
			float th = TanHalfFov();
			return FromView(new Vector3(x * th * aspect * z, y * th * z, z));
		}

		// From the near plane through the point.
		public Ray ViewportPointToRay(Vector3 position) {
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
		}
	}
}
