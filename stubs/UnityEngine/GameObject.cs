// Stand-in for UnityEngine.GameObject (Unity engine): components, activity, tag/layer, lookups; blank placeholders for prefabs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_placeholder;
		internal bool m_asset;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			m_placeholder = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset)
			{
				PlayerLoop.Register(this);
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_asset || m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform p = m_transform.parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			List<Component> before = PlayerLoop.ActiveBehaviours(this);
			m_activeSelf = value;
			PlayerLoop.ActivityChanged(this, before);
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, 0, null);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponentInternal(Type type, int depth, HashSet<Type> filling)
		{
			if (type == typeof(Transform))
			{
				return m_transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_placeholder)
			{
				Placeholders.Fill(c, depth, filling);
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && !req.IsAbstract && GetComponentNoAdd(req) == null)
					{
						AddComponentInternal(req, depth, filling);
					}
				}
			}
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		internal Component GetComponentNoAdd(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		bool CanAddBlank(Type type)
		{
			return m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
		}

		public Component GetComponent(Type type)
		{
			Component c = GetComponentNoAdd(type);
			if ((object)c == null && m_placeholder && (type.IsAbstract || type.IsInterface))
			{
				// A prefab's component of an abstract type is the concrete class the prefab is named after.
				type = Resources.ConcreteTypeNamed(name.Replace("(Clone)", ""), type) ?? type;
			}
			if ((object)c == null && m_placeholder && type.Assembly != typeof(Object).Assembly)
			{
				// ... and of a game base class, its subclass the prefab is named after ("PanelTimerReset" holds a PanelTimer).
				type = Resources.SubclassNamedByPrefix(name.Replace("(Clone)", ""), type) ?? type;
			}
			if ((object)c == null && CanAddBlank(type))
			{
				c = AddComponent(type);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					r.Add(c);
				}
			}
			return r.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		internal static T[] Cast<T>(Component[] cs)
		{
			T[] r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				r[i] = (T)(object)cs[i];
			}
			return r;
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = FindInChildren(type, includeInactive);
			if ((object)c == null && CanAddBlank(type))
			{
				c = AddComponent(type);
			}
			return c;
		}

		Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !m_asset)
			{
				return null;
			}
			Component c = GetComponentNoAdd(type);
			if ((object)c != null)
			{
				return c;
			}
			foreach (Transform child in m_transform.m_children)
			{
				c = child.gameObject.FindInChildren(type, includeInactive);
				if ((object)c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			CollectInChildren(type, includeInactive, r);
			return r.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !activeInHierarchy && !m_asset)
			{
				return;
			}
			r.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.CollectInChildren(type, includeInactive, r);
			}
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; (object)t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponentNoAdd(type);
				if ((object)c != null)
				{
					return c;
				}
			}
			return CanAddBlank(type) ? AddComponent(type) : null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			for (Transform t = m_transform; (object)t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					r.AddRange(t.gameObject.GetComponents(type));
				}
			}
			return r.ToArray();
		}

		public T[] GetComponentsInParent<T>()
		{
			return Cast<T>(GetComponentsInParent(typeof(T), false));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInParent(typeof(T), includeInactive));
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy || (rooted && (object)go.m_transform.parent != null))
				{
					continue;
				}
				if (slash < 0)
				{
					if (go.name == path)
					{
						return go;
					}
				}
				else if (go.name == path.Substring(0, slash))
				{
					Transform t = go.m_transform.Find(path.Substring(slash + 1));
					if ((object)t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_destroyed)
				{
					received |= PlayerLoop.CallMessage(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver && !m_destroyed)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_activeSelf = src.m_activeSelf;
			go.m_placeholder = src.m_placeholder;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.m_transform] = go.m_transform;
			go.m_transform.CopyLocal(src.m_transform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component copy = (Component)c.CloneShallow();
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				GameObject childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.m_transform.SetParentRaw(go.m_transform);
			}
			return go;
		}
	}
}
