using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The touch area of the tutorial HUD (camera rotation in a mission): locked means its colliders take no touches.
	public class TutorialTouchInput : MonoBehaviour, ITutorialEntity
	{
		private bool _locked;

		public bool Locked { get { return _locked; } }

		public void SetLocked(bool locked)
		{
			_locked = locked;
			foreach (Collider c in GetComponentsInChildren<Collider>(true))
				c.enabled = !locked;
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
			SetLocked(false);
		}
	}
}
