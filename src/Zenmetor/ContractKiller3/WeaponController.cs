using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	// The player's weapons in the mission and the one in hand.
	public class WeaponController
	{
		public List<PlayerWeapon> Weapons = new List<PlayerWeapon>();
		public PlayerWeapon CurrentWeapon;

		// Takes the next weapon in hand (out of zoom): the change starts and finishes at once.
		public void SwitchWeapon()
		{
			if (Weapons.Count < 2)
			{
				return;
			}
			GameplayController.PlayerController.Protagonist.weaponBehaviour.SetZoomed(false);
			CurrentWeapon = Weapons[(Weapons.IndexOf(CurrentWeapon) + 1) % Weapons.Count];
			GameMessenger.Get<MessagePlayerWeaponChangeStarted>().Send(CurrentWeapon);
			GameMessenger.Get<MessagePlayerWeaponChangeFinished>().Send(CurrentWeapon);
		}
	}
}
