// Part of the plain stand-in of Unity's API (not Unity): the object model, null semantics, Instantiate's copy rules, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		[NonSerialized] static int nextId = 1;
		/// <summary>
		/// Ids here are positive and count up from 1, whereas Unity gives objects created at
		/// runtime negative instance ids.
		/// </summary>
		[NonSerialized] internal int instanceId = nextId++;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_name;
		public HideFlags hideFlags;

		/// <summary>
		/// Reading or setting the name of a destroyed object still works in this stub, whereas
		/// Unity throws a MissingReferenceException.
		/// </summary>
		public virtual string name { get { return m_name ?? ""; } set { m_name = value; } }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && !Alive(this);
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null) {
				Object copy = (Object)CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			bool wasDeferring = Engine.deferAwake;
			Engine.deferAwake = true;
			GameObject clone;
			try {
				clone = CloneHierarchy(root.transform, null, map).gameObject;
				foreach (var pair in map) {
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, 0);
					else if (pair.Key is Transform t) CopyTransformFields(t, (Transform)pair.Value, map);
				}
				foreach (var pair in map) if (pair.Value is MonoBehaviour mb) SerializedDefaults.FillDefaults(mb, 0);
				clone.name = root.name + "(Clone)";
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			} finally {
				Engine.deferAwake = wasDeferring;
			}
			if (!wasDeferring) Engine.FlushAwake();
			return original is GameObject ? (Object)clone : (Object)map[original];
		}

		static Transform CloneHierarchy(Transform src, Transform parent, Dictionary<object, object> map)
		{
			GameObject sgo = src.gameObject;
			GameObject go = new GameObject(sgo.name);
			go.tag = sgo.tag; go.layer = sgo.layer; go.hideFlags = sgo.hideFlags;
			go.m_activeSelf = sgo.m_activeSelf;
			map[sgo] = go;
			foreach (Component c in sgo.components) {
				Component nc;
				if (c is Transform) {
					nc = c is RectTransform ? go.AddComponentInternal(c.GetType(), false) : go.transform;
				} else {
					nc = go.AddComponentInternal(c.GetType(), false);
				}
				map[c] = nc;
			}
			Transform t = go.transform;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Transform child in src.children.ToArray()) CloneHierarchy(child, t, map);
			return t;
		}

		static void CopyTransformFields(Transform s, Transform d, Dictionary<object, object> map)
		{
			d.m_localPosition = s.m_localPosition; d.m_localRotation = s.m_localRotation; d.m_localScale = s.m_localScale;
			CopyFields(s, d, map, 0, typeof(Transform));
		}

		internal static object CreateInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == engineAssembly) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// Copies the serialized fields of s into d; stopAt: fields declared on that type and above are left alone.
		static void CopyFields(object s, object d, Dictionary<object, object> map, int depth, Type stopAt = null)
		{
			for (Type t = s.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != stopAt; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerializedField(f)) continue;
					if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Transform)) continue;
					bool engine = f.DeclaringType.Assembly == engineAssembly;
					object v = f.GetValue(s);
					if (CopyValue(v, f.FieldType, engine, map, depth, out object nv)) f.SetValue(d, nv);
				}
			}
		}

		static bool CopyValue(object v, Type type, bool engine, Dictionary<object, object> map, int depth, out object result)
		{
			result = null;
			if (v == null) return true;
			if (v is Object o) { result = map.TryGetValue(o, out object m) ? m : o; return true; }
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) { result = v; return true; }
			// Past this nesting depth a value is not copied, so the clone keeps its own default
			// for it; Unity's serializer goes down to a depth limit of 10.
			if (depth > 7) return false;
			if (v is Array arr) {
				Array na = Array.CreateInstance(vt.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) if (CopyValue(arr.GetValue(i), vt.GetElementType(), engine, map, depth + 1, out object e)) na.SetValue(e, i);
				result = na; return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(vt);
				Type et = vt.GetGenericArguments()[0];
				foreach (object e in (IList)v) { CopyValue(e, et, engine, map, depth + 1, out object ne); nl.Add(ne); }
				result = nl; return true;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && !(v is Delegate)) {
				object n = CreateInstance(vt);
				CopyFields(v, n, map, depth + 1);
				result = n; return true;
			}
			if (engine) { result = v; return true; }
			return false;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		[Obsolete] public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
	}

	// Unity's serializer never leaves a serialized List, array, string or [Serializable] class field null.
	internal static class SerializedDefaults
	{
		internal static void FillDefaults(object o, int depth)
		{
			if (depth > 7 || o == null) return;
			for (Type t = o.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				if (t.Assembly == typeof(Object).Assembly) break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Object.IsSerializedField(f)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					if (v == null) {
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
						else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && depth < 7) v = Object.CreateInstance(ft);
						if (v != null) f.SetValue(o, v);
					}
					if (v != null && !(v is Object) && !(v is string) && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
						FillDefaults(v, depth + 1);
				}
			}
		}
	}
}
