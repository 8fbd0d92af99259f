// Stand-in helper (not Unity's): fills a blank component added on a placeholder with blank placeholder objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxDepth = 3;

		internal static void Fill(Component c, int depth, HashSet<Type> filling)
		{
			Type type = c.GetType();
			if (depth >= MaxDepth || type.Assembly == typeof(Object).Assembly)
			{
				return;
			}
			filling = filling == null ? new HashSet<Type>() : new HashSet<Type>(filling);
			filling.Add(type);
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					Type ft = f.FieldType;
					// An array of scene objects is the prefab's list; a blank prefab lists none.
					if (ft.IsArray && (ft.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft.GetElementType())) && f.GetValue(c) == null)
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						continue;
					}
					bool isGo = ft == typeof(GameObject);
					bool isComp = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters;
					if ((!isGo && !isComp) || filling.Contains(ft) || f.GetValue(c) != null)
					{
						continue;
					}
					// A field named "...Prefab" refers to an asset (as in Unity), anything else to a child in the scene.
					bool asset = c.gameObject.m_asset || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
					GameObject child = new GameObject(f.Name, asset);
					child.m_placeholder = true;
					if (asset == c.gameObject.m_asset)
					{
						child.transform.SetParentRaw(c.transform);
					}
					object value = child;
					if (ft == typeof(Transform))
					{
						value = child.transform;
					}
					else if (isComp)
					{
						value = child.AddComponentInternal(ft, depth + 1, filling);
					}
					f.SetValue(c, value);
				}
			}
		}
	}
}
