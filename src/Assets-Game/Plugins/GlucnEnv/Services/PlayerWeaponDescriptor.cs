using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// One of the player's weapons with the upgrades bought for it.
	public class PlayerWeaponDescriptor
	{
		private readonly string _id;
		private readonly List<WeaponUpgradeRef> _upgrades;

		public PlayerWeaponDescriptor(string id, List<WeaponUpgradeRef> upgrades)
		{
			_id = id;
			_upgrades = upgrades ?? new List<WeaponUpgradeRef>();
		}

		public string Id
		{
			get { return _id; }
		}

		public PlayerWeaponRef Ref
		{
			get { return Env.play.reference.Get<PlayerWeaponRef>(_id); }
		}

		public int GetUpgradesCount()
		{
			return _upgrades.Count;
		}
	}
}
