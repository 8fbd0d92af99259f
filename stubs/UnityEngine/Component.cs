// Stand-in for UnityEngine.Component (Unity engine): the owner GameObject and lookups forwarded to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		internal override bool IsAlive
		{
			get { return !m_destroyed && (object)m_gameObject != null && !m_gameObject.m_destroyed; }
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return (object)m_gameObject != null ? m_gameObject.transform : null; }
		}

		public override string name
		{
			get { return (object)m_gameObject != null ? m_gameObject.name : base.name; }
			set
			{
				if ((object)m_gameObject != null)
				{
					m_gameObject.name = value;
				}
			}
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return m_gameObject.GetComponents(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type t)
		{
			return m_gameObject.GetComponentInChildren(t);
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type t)
		{
			return m_gameObject.GetComponentsInChildren(t);
		}

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren(t, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component GetComponentInParent(Type t)
		{
			return m_gameObject.GetComponentInParent(t);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>()
		{
			return m_gameObject.GetComponentsInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInParent<T>(includeInactive);
		}

	}
}
