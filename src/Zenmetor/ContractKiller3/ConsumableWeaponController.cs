namespace Zenmetor.ContractKiller3
{
	// The consumable weapon (grenade) the player can throw now, if any.
	public class ConsumableWeaponController
	{
		public PlayerWeapon CurrentWeapon;

		public PlayerWeapon GetCurrentWeapon()
		{
			return CurrentWeapon;
		}
	}
}
