using System.Collections.Generic;
using UnityEngine;
using Zenmetor;

namespace NGUIControlsLibrary
{
	// One tab of a TabControl: a tap (NGUI's OnClick) selects it unless its LockableButton is locked;
	// onSelected runs when the control raises its selection (a page of the screen shown).
	public class TabButton : MonoBehaviour
	{
		public List<EventDelegate> onSelected = new List<EventDelegate>();

		internal TabControl Control;
		internal bool Selected;

		internal void SetSelected(bool selected)
		{
			Selected = selected;
		}

		private void OnClick()
		{
			LockableButton lockable = GetComponent<LockableButton>();
			if (lockable != null && lockable.IsLocked())
			{
				return;
			}
			TabControl control = Control != null ? Control : NGUITools.FindInParents<TabControl>(gameObject);
			if (control != null)
			{
				control.OnButtonTapped(this);
			}
		}
	}
}
