// Part of the plain stand-in of Unity's API (not Unity): Component, Behaviour and the obsolete shortcuts the scripts use.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		/// <summary>
		/// Compares the strings directly, so a tag that was never defined just gives false here,
		/// while Unity reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return m_gameObject.tag == t; }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }

		[Obsolete] public bool active { get { return m_gameObject.activeInHierarchy; } set { m_gameObject.SetActive(value); } }
		[Obsolete] public Renderer renderer { get { return GetComponent<Renderer>(); } }
		[Obsolete] public Camera camera { get { return GetComponent<Camera>(); } }
		[Obsolete] public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		[Obsolete] public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		[Obsolete] public Light light { get { return GetComponent<Light>(); } }
		[Obsolete] public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb, value);
			}
		}
	}
}
