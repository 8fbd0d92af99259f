using System;
using System.Collections.Generic;
using UnityEngine;

namespace NGUIControlsLibrary
{
	// A group of TabButtons of which one is selected. A tap on a button selects it and raises
	// OnSelected; SelectItem(button) alone only shows the selection, SelectItem(button, true)
	// also raises it (the button's onSelected, then OnSelected) when the selection changes (or always with force).
	public class TabControl : MonoBehaviour
	{
		public event Action<TabButton> OnSelected;

		public bool IsEnabled = true;

		private readonly List<TabButton> _items = new List<TabButton>();
		private TabButton _selected;
		private bool _collected;

		public List<TabButton> Items
		{
			get
			{
				Collect();
				return _items;
			}
		}

		private void Awake()
		{
			Collect();
		}

		public void AddButton(TabButton button)
		{
			Collect();
			if (button != null && !_items.Contains(button))
			{
				_items.Add(button);
				button.Control = this;
				button.SetSelected(button == _selected);
			}
		}

		public void RemoveAllButtons()
		{
			Collect();
			foreach (TabButton b in _items)
			{
				if (b != null && b.Control == this)
				{
					b.Control = null;
				}
			}
			_items.Clear();
			_selected = null;
		}

		public void ResetSelection()
		{
			_selected = null;
			foreach (TabButton b in Items)
			{
				if (b != null)
				{
					b.SetSelected(false);
				}
			}
		}

		public void SelectItem(TabButton button, bool select = false, bool force = false)
		{
			if (button == null)
			{
				return;
			}
			bool changed = button != _selected;
			_selected = button;
			foreach (TabButton b in Items)
			{
				if (b != null)
				{
					b.SetSelected(b == button);
				}
			}
			button.SetSelected(true);
			if (select && (changed || force))
			{
				EventDelegate.Execute(button.onSelected);
				if (OnSelected != null)
				{
					OnSelected(button);
				}
			}
		}

		internal void OnButtonTapped(TabButton button)
		{
			if (IsEnabled)
			{
				SelectItem(button, true);
			}
		}

		private void Collect()
		{
			if (_collected)
			{
				return;
			}
			_collected = true;
			foreach (TabButton b in GetComponentsInChildren<TabButton>(true))
			{
				if (!_items.Contains(b))
				{
					_items.Add(b);
					b.Control = this;
				}
			}
		}
	}
}
