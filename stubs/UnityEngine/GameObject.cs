// Part of the plain stand-in of Unity's API (not Unity): GameObject, its components, activation, Find and tags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool dontDestroyOnLoad;
		internal bool isPrefab;
		Transform m_transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			all.Add(this);
			m_transform = (Transform)AddComponentInternal(typeof(Transform), false);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get {
				if (destroyed || !m_activeSelf) return false;
				Transform p = m_transform.parent;
				return p == null ? !isPrefab : p.gameObject.activeInHierarchy;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActivationChanged(this, after);
		}

		// ---- components ----
		internal Component AddComponentInternal(Type type, bool requirements)
		{
			if (requirements) foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				Type req = ((RequireComponent)a).m_Type0;
				if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponentInternal(req, true);
			}
			Component c = (Component)CreateInstance(type);
			c.m_gameObject = this;
			if (c is Transform nt) {
				if (m_transform != null && m_transform != nt) {
					Transform old = m_transform;
					nt.TakeOver(old);
					components[components.IndexOf(old)] = nt;
					old.destroyed = true;
				} else components.Add(nt);
				m_transform = nt;
			} else components.Add(c);
			if (c is MonoBehaviour mb) {
				SerializedDefaults.FillDefaults(mb, 0);
				Engine.Register(mb);
			}
			return c;
		}
		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type, true);
			if (!Engine.deferAwake) Engine.FlushAwake();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var r = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T t) r.Add(t);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in transform) {
				c = ch.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var r = new List<T>();
			CollectInChildren(r, includeInactive);
			return r.ToArray();
		}
		void CollectInChildren<T>(List<T> r, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && c is T t) r.Add(t);
			foreach (Transform ch in transform) ch.gameObject.CollectInChildren(r, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				// Walks up through inactive ancestors too, while Unity's GetComponentInParent
				// without includeInactive only returns components on active GameObjects.
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		// ---- messages ----
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool any = Messages.Send(this, methodName, parameter);
			foreach (Transform ch in transform) any |= ch.gameObject.Broadcast(methodName, parameter);
			return any;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name.Contains("/")) {
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string rootName = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject go in all)
					if (go.name == rootName && go.transform.parent == null && go.activeInHierarchy) {
						if (i < 0) return go;
						Transform t = go.transform.Find(path.Substring(i + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in all) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag just gives an empty array here, whereas Unity throws an exception
			// for it.
			return all.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type) {
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				// Every shape but Sphere gets a BoxCollider here, whereas Unity gives Capsule and
				// Cylinder a CapsuleCollider and Plane and Quad a MeshCollider.
				default: go.AddComponent<BoxCollider>(); break;
			}
			return go;
		}

		[Obsolete] public Renderer renderer { get { return GetComponent<Renderer>(); } }
		[Obsolete] public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		[Obsolete] public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
