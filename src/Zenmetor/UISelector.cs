using System;
using NGUIControlsLibrary;
using UnityEngine;

namespace Zenmetor
{
	// A row of option tabs (a TabControl) of which one is chosen; reports the chosen index.
	public class UISelector : MonoBehaviour
	{
		private Action<int> _onSelected;
		private TabControl _tabs;

		public void Init(int value, Action<int> onSelected)
		{
			_onSelected = null;
			if (_tabs == null)
			{
				_tabs = GetComponent<TabControl>();
				if (_tabs == null)
				{
					_tabs = gameObject.AddComponent<TabControl>();
				}
				_tabs.OnSelected += OnTabSelected;
			}
			if (value >= 0 && value < _tabs.Items.Count)
			{
				_tabs.SelectItem(_tabs.Items[value]);
			}
			_onSelected = onSelected;
		}

		private void OnTabSelected(TabButton button)
		{
			if (_onSelected != null)
			{
				_onSelected(_tabs.Items.IndexOf(button));
			}
		}
	}
}
