// Stand-in for Unity's physics: queries over the scene's colliders (Physics, Collider and its shapes, RaycastHit) and Rigidbody state (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public struct RaycastHit {
		internal Collider m_Collider;
		/// <summary>
		/// Only the hit point and distance are kept: Cast works out a surface normal but MakeHit
		/// drops it, while Unity's RaycastHit also carries normal, barycentricCoordinate and
		/// triangleIndex.
		/// </summary>
		public Vector3 point;
		public float distance;

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		// As in Unity: the rigidbody's transform if the collider belongs to one, else the collider's.
		public Transform transform {
			get {
				Rigidbody body = rigidbody;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public class Collider : Component {
		public bool enabled = true;

		// Counts the colliders made, so that the queries know to gather them again.
		internal static int s_Version;

		// The nearest Rigidbody on this object or its parents.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// World-space axis-aligned bounds.
		public Bounds bounds { get { return Internal_Bounds(); } }

		// The shape, in world space, for the queries. A bare Collider has none.
		// Ray along unit dir against the shape grown by inflate (sphere casts); no hit when the origin is inside.
		internal virtual bool Internal_Raycast(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float t, out Vector3 normal) {
			t = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal virtual bool Internal_Overlaps(Vector3 center, float qr) { return false; }

		internal virtual Bounds Internal_Bounds() { return new Bounds(transform.position, Vector3.zero); }

		// ---- Shared shape maths ----

		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

		static Vector3 Axis(int i, float s) { return i == 0 ? new Vector3(s, 0f, 0f) : (i == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s)); }

		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, float maxDistance, out float t, out Vector3 normal) {
			t = 0f;
			normal = Vector3.zero;
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d);
			float cc = Vector3.Dot(m, m) - r * r;
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) t = 0f;
			if (t > maxDistance) return false;
			normal = (o + d * t - c).normalized;
			return true;
		}

		// Oriented box: centre c, rotation rot, half extents half.
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Quaternion rot, Vector3 half, float maxDistance, out float t, out Vector3 normal) {
			t = 0f;
			normal = Vector3.zero;
			Quaternion inv = Quaternion.Inverse(rot);
			Vector3 lo = inv * (o - c);
			Vector3 ld = inv * d;
			if (Math.Abs(lo.x) <= half.x && Math.Abs(lo.y) <= half.y && Math.Abs(lo.z) <= half.z) return false;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float side = -1f;
			for (int i = 0; i < 3; i++) {
				float p = Get(lo, i), v = Get(ld, i), h = Get(half, i);
				if (Math.Abs(v) < 1e-9f) {
					if (Math.Abs(p) > h) return false;
					continue;
				}
				float t1 = (-h - p) / v, t2 = (h - p) / v, s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; side = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f || tmin > maxDistance) return false;
			t = tmin;
			normal = rot * Axis(axis, side);
			return true;
		}

		internal static Vector3 ClosestOnBox(Vector3 p, Vector3 c, Quaternion rot, Vector3 half) {
			Vector3 l = Quaternion.Inverse(rot) * (p - c);
			l = new Vector3(Math.Clamp(l.x, -half.x, half.x), Math.Clamp(l.y, -half.y, half.y), Math.Clamp(l.z, -half.z, half.z));
			return c + rot * l;
		}

		internal static Bounds BoxBounds(Vector3 c, Quaternion rot, Vector3 half) {
			Vector3 ax = rot * new Vector3(half.x, 0f, 0f), ay = rot * new Vector3(0f, half.y, 0f), az = rot * new Vector3(0f, 0f, half.z);
			Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		void World(out Vector3 c, out float r) {
			Transform t = transform;
			c = t.TransformPoint(center);
			r = radius * MaxAbs(t.lossyScale);
		}

		internal override bool Internal_Raycast(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float t, out Vector3 normal) {
			Vector3 c; float r;
			World(out c, out r);
			return RaySphere(origin, dir, c, r + inflate, maxDistance, out t, out normal);
		}

		internal override bool Internal_Overlaps(Vector3 p, float qr) {
			Vector3 c; float r;
			World(out c, out r);
			return (p - c).sqrMagnitude <= (r + qr) * (r + qr);
		}

		internal override Bounds Internal_Bounds() {
			Vector3 c; float r;
			World(out c, out r);
			return new Bounds(c, Vector3.one * (2f * r));
		}
	}

	// The box-shaped colliders: a box in the world, given by World.
	public abstract class BoxShapedCollider : Collider {
		internal abstract void World(out Vector3 c, out Quaternion rot, out Vector3 half);

		internal override bool Internal_Raycast(Vector3 origin, Vector3 dir, float maxDistance, float inflate, out float t, out Vector3 normal) {
			Vector3 c, half; Quaternion rot;
			World(out c, out rot, out half);
			// A sphere cast is tested against this box grown by the radius on every side, a box
			// with square edges and corners. Near an edge or corner it can report a hit, or an
			// earlier distance, where Unity, which sweeps a true sphere against the box, would
			// report none or a later one.
			return RayBox(origin, dir, c, rot, half + Vector3.one * inflate, maxDistance, out t, out normal);
		}

		internal override bool Internal_Overlaps(Vector3 p, float qr) {
			Vector3 c, half; Quaternion rot;
			World(out c, out rot, out half);
			return (ClosestOnBox(p, c, rot, half) - p).sqrMagnitude <= qr * qr;
		}

		internal override Bounds Internal_Bounds() {
			Vector3 c, half; Quaternion rot;
			World(out c, out rot, out half);
			return BoxBounds(c, rot, half);
		}
	}

	public class BoxCollider : BoxShapedCollider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void World(out Vector3 c, out Quaternion rot, out Vector3 half) {
			Transform t = transform;
			c = t.TransformPoint(center);
			rot = t.rotation;
			half = Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f;
		}
	}

	// State only: forces change the velocities; nothing moves the body.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool isKinematic = false;

		// A force over one physics step.
		Vector3 Change(Vector3 force) {
			return force / (mass > 0f ? mass : 1f) * Time.fixedDeltaTime;
		}

		public void AddForce(Vector3 force) {
			if (!isKinematic) velocity += Change(force);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) {
			AddForce(force);
			// The spin is the torque times the step over the mass alone, as if every axis had an
			// inertia of one. Unity divides by the body's inertia tensor, so the angular velocity
			// here differs from Unity's for the same force.
			if (!isKinematic) angularVelocity += Change(Vector3.Cross(position - transform.position, force));
		}

		// Away from the explosion, falling off linearly to zero at the radius (no falloff when the radius is 0).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 p = transform.position;
			float dist = (p - explosionPosition).magnitude;
			float f = explosionForce;
			if (explosionRadius > 0f) {
				if (dist >= explosionRadius) return;
				f *= 1f - dist / explosionRadius;
			}
			Vector3 dir = p - explosionPosition;
			if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
			AddForce(dir.normalized * f);
		}
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// Every Collider component of the scene's objects, gathered again each frame, or sooner when an object or a
		// collider has been made since; the queries then filter them.
		static readonly List<Collider> s_All = new List<Collider>();
		static int s_Frame = -1, s_ObjectCount = -1, s_Version = -1;
		static readonly List<Collider> s_Colliders = new List<Collider>();

		// The enabled colliders on active objects in the mask's layers.
		static List<Collider> Colliders(int layerMask) {
			if (s_Frame != Time.frameCount || s_ObjectCount != GameObject.all.Count || s_Version != Collider.s_Version) {
				s_Frame = Time.frameCount;
				s_ObjectCount = GameObject.all.Count;
				s_Version = Collider.s_Version;
				s_All.Clear();
				foreach (GameObject go in GameObject.all) {
					foreach (Component comp in go.components) {
						Collider c = comp as Collider;
						if ((object)c != null) s_All.Add(c);
					}
				}
			}
			s_Colliders.Clear();
			foreach (Collider c in s_All) {
				if (c == null || !c.enabled) continue;
				GameObject go = c.gameObject;
				if (go == null || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				s_Colliders.Add(c);
			}
			return s_Colliders;
		}

		static RaycastHit MakeHit(Collider c, Vector3 origin, Vector3 dir, float t, Vector3 normal, float radius) {
			RaycastHit hit = new RaycastHit();
			hit.m_Collider = c;
			hit.distance = t;
			hit.point = origin + dir * t - normal * radius;
			return hit;
		}

		// Nearest hit of a ray (radius 0) or a swept sphere.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (!(len > 1e-9f) || !(maxDistance >= 0f)) return false;
			Vector3 dir = direction / len;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Colliders(layerMask)) {
				float t; Vector3 n;
				if (c.Internal_Raycast(origin, dir, best, radius, out t, out n) && (!found || t < best)) {
					found = true;
					best = t;
					hitInfo = MakeHit(c, origin, dir, t, n, radius);
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(origin, direction, 0f, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
			Vector3 d = end - start;
			return Cast(start, d, 0f, out hitInfo, d.magnitude, layerMask);
		}

		// A sphere swept along the direction; colliders it already overlaps at the start are not reported.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(origin, direction, radius, out hitInfo, distance, layerMask);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) {
			foreach (Collider c in Colliders(layerMask)) {
				if (c.Internal_Overlaps(position, radius)) return true;
			}
			return false;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			var list = new List<Collider>();
			foreach (Collider c in Colliders(layerMask)) {
				if (c.Internal_Overlaps(position, radius)) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
