using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
	// The HUD's weapon switch: a tap takes the player's next weapon in hand.
	public class WeaponSwitchButton : MonoBehaviour
	{
		private void OnClick()
		{
			GameplayController.PlayerController.WeaponController.SwitchWeapon();
		}
	}
}
