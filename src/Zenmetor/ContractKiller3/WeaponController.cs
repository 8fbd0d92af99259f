using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	// The player's weapons in the mission and the one in hand.
	public class WeaponController
	{
		public List<PlayerWeapon> Weapons = new List<PlayerWeapon>();
		public PlayerWeapon CurrentWeapon;
	}
}
