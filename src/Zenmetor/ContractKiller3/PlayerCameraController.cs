using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The player's view camera; SetControl gives or takes the player's aiming control of it.
	public class PlayerCameraController : MonoBehaviour
	{
		public Camera Camera;

		private bool _control = true;

		public void SetControl(bool control)
		{
			_control = control;
		}
	}
}
