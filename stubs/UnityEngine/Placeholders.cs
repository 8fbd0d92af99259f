// Stand-in helper (not Unity's): fills a blank component added on a placeholder with blank placeholder objects.
using System;
using System.Collections;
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
					// Unity deserializes an array or List<T> field as an empty one, never null; one of scene objects gets a few blank ones.
					if (ListElement(ft) != null)
					{
						FillList(c, f, depth, filling);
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

		const int ListCount = 8;

		// The element type of an array, a List<T> or a class derived from one (null for anything else).
		static Type ListElement(Type ft)
		{
			if (ft.IsArray)
			{
				return ft.GetElementType();
			}
			for (Type t = ft; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					return t.GetGenericArguments()[0];
				}
			}
			return null;
		}

		static void FillList(Component c, FieldInfo f, int depth, HashSet<Type> filling)
		{
			Type ft = f.FieldType;
			Type et = ListElement(ft);
			IList list = (IList)f.GetValue(c);
			bool objects = et == typeof(GameObject) || (typeof(Component).IsAssignableFrom(et) && !et.IsAbstract && !et.ContainsGenericParameters && !filling.Contains(et));
			int count = objects && !c.gameObject.m_asset && f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0 && (list == null || list.Count == 0) ? ListCount : 0;
			if (list != null && count == 0)
			{
				return;
			}
			if (ft.IsArray)
			{
				list = Array.CreateInstance(et, count);
			}
			else if (list == null)
			{
				list = (IList)Activator.CreateInstance(ft);
			}
			for (int i = 0; i < count; i++)
			{
				GameObject child = new GameObject(f.Name + i, false);
				child.m_placeholder = true;
				child.transform.SetParentRaw(c.transform);
				object value = child;
				if (et == typeof(Transform))
				{
					value = child.transform;
				}
				else if (et != typeof(GameObject))
				{
					value = child.AddComponentInternal(et, depth + 1, filling);
				}
				if (ft.IsArray)
				{
					list[i] = value;
				}
				else
				{
					list.Add(value);
				}
			}
			f.SetValue(c, list);
		}
	}
}
