// Stand-in for UnityEngine.Resources (Unity engine): text assets from Assets/Resources under the app folder, prefabs from their views
// there (<path>.prefab.xml, see PrefabViews); blank placeholders (or blank ScriptableObjects) for the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".xml", ".txt", ".json", ".bytes" };
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static void Forget()
		{
			s_cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached)
			{
				return cached;
			}
			Object result = LoadUncached(path, systemTypeInstance);
			if ((object)result != null)
			{
				s_cache[key] = result;
			}
			return result;
		}

		static Object LoadUncached(string path, Type type)
		{
			if (type != typeof(TextAsset) && File.Exists(PrefabViews.FileOf(path)))
			{
				Object view;
				if (!s_cache.TryGetValue(path + "|view", out view) || !view)
				{
					view = PrefabViews.Load(path);
					s_cache[path + "|view"] = view;
				}
				GameObject root = (GameObject)view;
				return typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) : root;
			}
			string baseName = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
			string shortName = Path.GetFileName(path);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (string ext in s_textExtensions)
				{
					if (File.Exists(baseName + ext))
					{
						TextAsset t = new TextAsset(File.ReadAllBytes(baseName + ext));
						t.name = shortName;
						return t;
					}
				}
				if (type == typeof(TextAsset))
				{
					return null;
				}
			}
			if (type == typeof(Object))
			{
				type = ScriptableObjectNamed(shortName);
				if (type == null)
				{
					return new GameObject(shortName, true);
				}
			}
			if (type == typeof(GameObject))
			{
				return new GameObject(shortName, true);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return new GameObject(shortName, true).GetComponent(type);
			}
			if (type.IsAbstract)
			{
				return null;
			}
			Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			o.name = shortName;
			return o;
		}

		// An untyped load of a ScriptableObject asset ("Config/GameProperties") gives a blank instance of the class of that name.
		static Type ScriptableObjectNamed(string name)
		{
			return ConcreteTypeNamed(name, typeof(ScriptableObject));
		}

		private static Dictionary<string, Type> s_byPrefix = new Dictionary<string, Type>();

		// The concrete proper subclass of baseType with the longest class name that begins the given name (null when none).
		internal static Type SubclassNamedByPrefix(string name, Type baseType)
		{
			string key = baseType.FullName + "|" + name;
			Type found;
			if (s_byPrefix.TryGetValue(key, out found))
			{
				return found;
			}
			foreach (Type t in baseType.Assembly.GetTypes())
			{
				if (t != baseType && !t.IsAbstract && baseType.IsAssignableFrom(t) && name.StartsWith(t.Name, StringComparison.Ordinal) && (found == null || t.Name.Length > found.Name.Length))
				{
					found = t;
				}
			}
			s_byPrefix[key] = found;
			return found;
		}

		// The concrete subclass of baseType with the given class name, in any loaded assembly (null when none).
		internal static Type ConcreteTypeNamed(string name, Type baseType)
		{
			foreach (Type t in LoadedTypes())
			{
				if (t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract)
				{
					return t;
				}
			}
			return null;
		}

		internal static IEnumerable<Type> LoadedTypes()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null)
					{
						yield return t;
					}
				}
			}
		}
	}
}
