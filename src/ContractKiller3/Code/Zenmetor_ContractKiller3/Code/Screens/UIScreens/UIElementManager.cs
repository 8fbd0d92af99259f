using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Makes UIElements from their prefabs and keeps the cached ones (hidden, kept across level
	// loads) for reuse until ClearCache.
	public class UIElementManager
	{
		private readonly Dictionary<string, List<UIElement>> _cache = new Dictionary<string, List<UIElement>>();

		public T Get<T>(string resPath) where T : UIElement
		{
			return (T)Get(typeof(T), resPath);
		}

		public UIElement Get(Type type, string resPath)
		{
			List<UIElement> cached;
			if (_cache.TryGetValue(resPath, out cached))
			{
				cached.RemoveAll(e => e == null);
				foreach (UIElement e in cached)
				{
					if (type.IsInstanceOfType(e))
					{
						cached.Remove(e);
						e.gameObject.SetActive(true);
						return e;
					}
				}
			}
			UnityEngine.Object prefab = Resources.Load(resPath);
			if (prefab == null)
			{
				Debug.LogError("UIElement: no prefab at " + resPath);
				return null;
			}
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
			go.SetActive(true);
			UIElement element = (UIElement)go.GetComponent(type);
			if (element == null)
			{
				element = (UIElement)go.AddComponent(type);
			}
			element.resourcePath = resPath;
			return element;
		}

		public void Activate(UIElement element)
		{
			if (element != null && !element.active)
			{
				element.active = true;
				element.CallOnActivate();
			}
		}

		public void Remove(UIElement element)
		{
			if (element == null)
			{
				return;
			}
			if (element.active)
			{
				element.active = false;
				element.CallOnDeactivate();
			}
			if (element.IsCached() && !element.cachingDisabled && element.resourcePath != null)
			{
				element.gameObject.SetActive(false);
				element.transform.parent = null;
				UnityEngine.Object.DontDestroyOnLoad(element.gameObject);
				List<UIElement> cached;
				if (!_cache.TryGetValue(element.resourcePath, out cached))
				{
					cached = new List<UIElement>();
					_cache[element.resourcePath] = cached;
				}
				if (!cached.Contains(element))
				{
					cached.Add(element);
				}
			}
			else
			{
				UnityEngine.Object.Destroy(element.gameObject);
			}
		}

		public void ClearCache()
		{
			foreach (List<UIElement> cached in _cache.Values)
			{
				foreach (UIElement e in cached)
				{
					if (e != null)
					{
						UnityEngine.Object.Destroy(e.gameObject);
					}
				}
			}
			_cache.Clear();
		}
	}
}
