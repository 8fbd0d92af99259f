using UnityEngine;

namespace Zenmetor
{
	// A button that can be locked (e.g. by the tutorial): a locked button does not react to taps.
	public class LockableButton : MonoBehaviour
	{
		private bool _locked;

		public void SetLocked(bool locked)
		{
			_locked = locked;
			UIButton button = GetComponent<UIButton>();
			if (button != null)
			{
				button.isEnabled = !locked;
			}
		}

		public bool IsLocked()
		{
			return _locked;
		}
	}
}
