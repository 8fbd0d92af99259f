// Stand-in for UnityEngine.Object (Unity engine): name, instance id, "destroyed equals null", Destroy/Instantiate/Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;
		internal bool m_dontDestroyOnLoad;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		internal virtual bool IsAlive
		{
			get { return !m_destroyed; }
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && o.IsAlive;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || !a.IsAlive;
			bool bNull = (object)b == null || !b.IsAlive;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null)
			{
				PlayerLoop.QueueDestroy(obj, t);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj != null)
			{
				PlayerLoop.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if ((object)target == null)
			{
				return;
			}
			Component c = target as Component;
			GameObject go = (object)c != null ? c.gameObject : target as GameObject;
			if ((object)go != null)
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
			target.m_dontDestroyOnLoad = true;
		}

		internal Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o.m_id = ++s_nextId;
			o.m_destroyed = false;
			o.m_dontDestroyOnLoad = false;
			o.OnCloned();
			return o;
		}

		// Gives a shallow copy its own engine state (collections, lifecycle flags).
		internal virtual void OnCloned()
		{
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Clone(original);
			Transform t = TransformOf(o);
			if ((object)t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original);
		}

		static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if ((object)go != null)
			{
				return go.transform;
			}
			Component c = o as Component;
			return (object)c != null ? c.transform : null;
		}

		static Object Clone(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject go = (object)comp != null ? comp.gameObject : original as GameObject;
			if ((object)go == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = GameObject.CloneHierarchy(go, map);
			clone.name = go.name + "(Clone)";
			foreach (Object o in map.Values)
			{
				Remap(o, map);
			}
			clone.transform.position = go.transform.position;
			clone.transform.rotation = go.transform.rotation;
			PlayerLoop.ActivateNew(clone);
			return (object)comp != null ? map[comp] : clone;
		}

		// A script's fields that Unity does not serialize (private, readonly, [NonSerialized], of a type it does not serialize) are
		// as a new instance has them (its own lists...), not shared with the original.
		static void Remap(Object o, Dictionary<Object, Object> map)
		{
			if (!(o is Component) || o is Transform)
			{
				return;
			}
			object fresh = null;
			for (Type t = o.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType.Assembly == typeof(Object).Assembly)
					{
						continue;
					}
					if (!Serialized(f))
					{
						fresh = fresh ?? Activator.CreateInstance(o.GetType(), true);
						f.SetValue(o, f.GetValue(fresh));
					}
					else
					{
						f.SetValue(o, RemapValue(f.GetValue(o), map, 0));
					}
				}
			}
		}

		// What Unity serializes: a public or [SerializeField] field, not readonly nor [NonSerialized], of a serializable type.
		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && SerializedType(f.FieldType);
		}

		static bool SerializedType(Type t)
		{
			if (t.IsArray)
			{
				return SerializedType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return SerializedType(t.GetGenericArguments()[0]);
			}
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Copied(t);
		}

		// A reference into the copied hierarchy points at the copy; a serialized plain object (an NGUI event delegate, a
		// [Serializable] class) is copied by value with its own references remapped, as Unity does.
		static object RemapValue(object v, Dictionary<Object, Object> map, int depth)
		{
			Object ov = v as Object;
			Object mapped;
			if ((object)ov != null)
			{
				return map.TryGetValue(ov, out mapped) ? mapped : v;
			}
			if (v == null || depth > 4)
			{
				return v;
			}
			Type vt = v.GetType();
			if (v is Array)
			{
				Type et = vt.GetElementType();
				if (!typeof(Object).IsAssignableFrom(et) && !Copied(et))
				{
					return v;
				}
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(RemapValue(a.GetValue(i), map, depth + 1), i);
				}
				return a;
			}
			if (v is IList && vt.IsGenericType)
			{
				Type et = vt.GetGenericArguments()[0];
				if (!typeof(Object).IsAssignableFrom(et) && !Copied(et))
				{
					return v;
				}
				IList l = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v)
				{
					l.Add(RemapValue(e, map, depth + 1));
				}
				return l;
			}
			if (!Copied(vt))
			{
				return v;
			}
			object copy = s_memberwiseClone.Invoke(v, null);
			for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f))
					{
						f.SetValue(copy, RemapValue(f.GetValue(copy), map, depth + 1));
					}
				}
			}
			return copy;
		}

		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool Copied(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && c)
					{
						result.Add(c);
					}
				}
			}
			// As Unity's, the array's element type is the type asked for (callers cast it: "as GameObject[]").
			Object[] typed = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, result.Count) : new Object[result.Count];
			result.CopyTo(typed);
			return typed;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				r[i] = (T)all[i];
			}
			return r;
		}
	}
}
