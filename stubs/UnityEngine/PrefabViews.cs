// Stand-in helper (not Unity's): builds a prefab from its view, Assets/Resources/<path>.prefab.xml (../../../shared/DESIGN.md,
// "Prefabs are views"): <GameObject name active position prefab> elements with their children in order; any other element is a
// component of that class with its serialized fields as attributes (values, enum names, paths from the view's root, lists
// separated by commas, delegates as [path:]Component.Method; a reference may name another view, that prefab; a list's serialized plain
// objects as child elements named after the field). What the view leaves out stays a blank placeholder, except on an object marked
// complete="true": it has only the components the view gives it (code that probes for a component finds none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	internal static class PrefabViews
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static Dictionary<string, List<Type>> s_components;

		sealed class Build
		{
			public string file;
			public GameObject root;
			public List<KeyValuePair<Component, XmlElement>> fields = new List<KeyValuePair<Component, XmlElement>>();
			public List<GameObject> objects = new List<GameObject>();
		}

		internal static string FileOf(string path)
		{
			return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path) + ".prefab.xml";
		}

		// The view's root object (an asset, as a loaded prefab is), or null when the path has no view.
		internal static GameObject Load(string path)
		{
			string file = FileOf(path);
			if (!File.Exists(file))
			{
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			Build b = new Build();
			b.file = file;
			b.root = Create(b, doc.DocumentElement, null);
			if ((object)b.root == null)
			{
				throw Error(b, "the view's root is not a GameObject");
			}
			foreach (KeyValuePair<Component, XmlElement> kv in b.fields)
			{
				foreach (XmlAttribute a in kv.Value.Attributes)
				{
					SetMember(b, kv.Key, a.Name, a.Value);
				}
				foreach (XmlNode n in kv.Value.ChildNodes)
				{
					if (n is XmlElement)
					{
						AddItem(b, kv.Key, (XmlElement)n);
					}
				}
			}
			foreach (GameObject go in b.objects)
			{
				go.m_placeholder = true;
			}
			foreach (KeyValuePair<Component, XmlElement> kv in b.fields)
			{
				Placeholders.Fill(kv.Key, 0, null);
			}
			return b.root;
		}

		static Exception Error(Build b, string message)
		{
			return new InvalidDataException(b.file + ": " + message);
		}

		static GameObject Create(Build b, XmlElement e, Transform parent)
		{
			if (e.Name != "GameObject")
			{
				return null;
			}
			string prefab = e.GetAttribute("prefab");
			GameObject go;
			if (prefab.Length > 0)
			{
				go = Load(prefab);
				if ((object)go == null)
				{
					throw Error(b, "no view " + prefab);
				}
			}
			else
			{
				go = new GameObject("GameObject", true);
				go.m_placeholder = false;
				if (e.GetAttribute("complete") != "true")
				{
					b.objects.Add(go);
				}
			}
			if (e.HasAttribute("name"))
			{
				go.name = e.GetAttribute("name");
			}
			if (e.GetAttribute("active") == "false")
			{
				go.m_activeSelf = false;
			}
			if (e.HasAttribute("position"))
			{
				go.transform.localPosition = (Vector3)Parse(b, e.GetAttribute("position"), typeof(Vector3));
			}
			if ((object)parent != null)
			{
				go.transform.SetParentRaw(parent);
			}
			HashSet<Component> claimed = new HashSet<Component>();
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement child = n as XmlElement;
				if (child == null || (object)Create(b, child, go.transform) != null)
				{
					continue;
				}
				// An element names a component the object already has (a view's instance, a required component) or adds one.
				Type type = ComponentNamed(b, child.Name);
				Component c = null;
				foreach (Component had in go.GetComponents(type))
				{
					if (!claimed.Contains(had))
					{
						c = had;
						break;
					}
				}
				if ((object)c == null)
				{
					bool placeholder = go.m_placeholder;
					go.m_placeholder = false;
					c = go.AddComponentInternal(type, 0, null);
					go.m_placeholder = placeholder;
				}
				claimed.Add(c);
				b.fields.Add(new KeyValuePair<Component, XmlElement>(c, child));
			}
			return go;
		}

		static Type ComponentNamed(Build b, string name)
		{
			if (s_components == null)
			{
				s_components = new Dictionary<string, List<Type>>();
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					// The libraries the game refers to (NGUI...), loaded or not yet.
					foreach (AssemblyName r in a.GetReferencedAssemblies())
					{
						try
						{
							Assembly.Load(r);
						}
						catch (IOException)
						{
						}
					}
				}
				foreach (Type t in Resources.LoadedTypes())
				{
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
					{
						foreach (string key in t.FullName == t.Name ? new string[] { t.Name } : new string[] { t.Name, t.FullName })
						{
							List<Type> list;
							if (!s_components.TryGetValue(key, out list))
							{
								s_components[key] = list = new List<Type>();
							}
							list.Add(t);
						}
					}
				}
			}
			List<Type> found;
			if (!s_components.TryGetValue(name, out found))
			{
				throw Error(b, "no component class " + name);
			}
			if (found.Count > 1)
			{
				throw Error(b, "more than one class " + name + ": name it with its namespace");
			}
			return found[0];
		}

		static void SetMember(Build b, Component c, string name, string text)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(c, Value(b, c, text, f.FieldType, f.GetValue(c)));
					return;
				}
				PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite)
				{
					p.SetValue(c, Value(b, c, text, p.PropertyType, null));
					return;
				}
			}
			throw Error(b, c.GetType().Name + " has no field " + name);
		}

		// A serialized plain object of a list field (a spawn record): an element named after the field, its fields as attributes.
		static void AddItem(Build b, Component c, XmlElement e)
		{
			FieldInfo f = null;
			for (Type t = c.GetType(); t != null && f == null; t = t.BaseType)
			{
				f = t.GetField(e.Name, Members | BindingFlags.DeclaredOnly);
			}
			IList list = f != null ? f.GetValue(c) as IList : null;
			if (list == null)
			{
				throw Error(b, c.GetType().Name + " has no list " + e.Name);
			}
			object item = Activator.CreateInstance(f.FieldType.GetGenericArguments()[0]);
			foreach (XmlAttribute a in e.Attributes)
			{
				FieldInfo m = item.GetType().GetField(a.Name);
				if (m == null)
				{
					throw Error(b, item.GetType().Name + " has no field " + a.Name);
				}
				m.SetValue(item, Parse(b, a.Value, m.FieldType, c));
			}
			list.Add(item);
		}

		static object Value(Build b, Component owner, string text, Type type, object current)
		{
			Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
			if (element == null)
			{
				return Parse(b, text, type, owner);
			}
			List<object> items = new List<object>();
			foreach (string part in text.Split(','))
			{
				if (part.Trim().Length > 0)
				{
					items.Add(Parse(b, part.Trim(), element, owner));
				}
			}
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					a.SetValue(items[i], i);
				}
				return a;
			}
			IList list = current as IList ?? (IList)Activator.CreateInstance(type);
			list.Clear();
			foreach (object o in items)
			{
				list.Add(o);
			}
			return list;
		}

		static object Parse(Build b, string text, Type type)
		{
			return Parse(b, text, type, null);
		}

		static object Parse(Build b, string text, Type type, Component owner)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string))
			{
				return text;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(text, type, inv);
			}
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
			{
				string[] p = text.Split(',');
				float[] v = new float[4];
				v[3] = 1f;
				for (int i = 0; i < p.Length && i < 4; i++)
				{
					v[i] = float.Parse(p[i], inv);
				}
				if (type == typeof(Vector2))
				{
					return new Vector2(v[0], v[1]);
				}
				return type == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Color(v[0], v[1], v[2], v[3]);
			}
			ConstructorInfo delegateConstructor = type.GetConstructor(new Type[] { typeof(MonoBehaviour), typeof(string) });
			if (delegateConstructor != null)
			{
				// A delegate: [path:]Component.Method, on the component of that class on that object (this object without a path).
				int colon = text.IndexOf(':');
				GameObject on = colon < 0 ? owner.gameObject : Find(b, text.Substring(0, colon));
				string member = colon < 0 ? text : text.Substring(colon + 1);
				int dot = member.LastIndexOf('.');
				if (dot < 0)
				{
					throw Error(b, "a delegate is Component.Method: " + text);
				}
				MonoBehaviour target = on.GetComponent(ComponentNamed(b, member.Substring(0, dot))) as MonoBehaviour;
				return delegateConstructor.Invoke(new object[] { target, member.Substring(dot + 1) });
			}
			if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
			{
				// A path of this view, or another view's path: that prefab (an asset, as a "...Prefab" field refers to).
				GameObject go = (object)b.root.transform.Find(text) == null && File.Exists(FileOf(text)) ? (GameObject)Resources.Load(text, typeof(GameObject)) : Find(b, text);
				if (type == typeof(GameObject))
				{
					return go;
				}
				if (type == typeof(Transform))
				{
					return go.transform;
				}
				Component c = go.GetComponentNoAdd(type);
				if ((object)c == null)
				{
					throw Error(b, text + " has no " + type.Name);
				}
				return c;
			}
			throw Error(b, "can't read a " + type.Name + " from '" + text + "'");
		}

		static GameObject Find(Build b, string path)
		{
			if (path == ".")
			{
				return b.root;
			}
			Transform t = b.root.transform.Find(path);
			if ((object)t == null)
			{
				throw Error(b, "no object " + path);
			}
			return t.gameObject;
		}
	}
}
