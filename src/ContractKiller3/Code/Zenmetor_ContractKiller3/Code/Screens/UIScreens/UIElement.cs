using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Base of the menu screens and plates made from prefabs. Created through UIElement.Create<T>
	// (or ScreensManager), it gets OnActivate when it comes into use and OnDeactivate on Remove;
	// a cached element (IsCached) is then kept hidden and reused by the next Create of its prefab.
	public class UIElement : MonoBehaviour
	{
		public static readonly UIElementManager manager = new UIElementManager();

		internal string resourcePath;
		internal bool cachingDisabled;
		internal bool active;

		public virtual bool IsCached()
		{
			return false;
		}

		public void DisableCaching()
		{
			cachingDisabled = true;
		}

		public static T Create<T>(string resPath) where T : UIElement
		{
			T element = manager.Get<T>(resPath);
			manager.Activate(element);
			return element;
		}

		public void Remove()
		{
			manager.Remove(this);
		}

		protected virtual void OnActivate()
		{
		}

		protected virtual void OnDeactivate()
		{
		}

		internal void CallOnActivate()
		{
			OnActivate();
		}

		internal void CallOnDeactivate()
		{
			OnDeactivate();
		}
	}
}
