using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// Shows or hides a mission HUD element by its widgets, keeping its object (and scripts) running.
	public class HUDElementVisibility : MonoBehaviour
	{
		private bool _visible = true;

		public bool Visible { get { return _visible; } }

		public void SetVisibility(bool visible)
		{
			_visible = visible;
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
				widget.enabled = visible;
		}
	}
}
