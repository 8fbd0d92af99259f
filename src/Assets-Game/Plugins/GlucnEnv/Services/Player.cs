using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	// The player's weapons as the client uses them: each owned weapon with the upgrades bought for it.
	public class Player : Service
	{
		private IReference _reference;
		private GameState _gameState;
		private readonly List<string> _weaponIds = new List<string>();

		public void Restart()
		{
			_reference = null;
			_gameState = null;
			_weaponIds.Clear();
		}

		public void Init(IReference reference, GameState gameState)
		{
			_reference = reference;
			_gameState = gameState;
			foreach (string id in gameState.Inventory.GetAllWeapons())
				AddWeapon(reference, reference.Get<WeaponRef>(id));
		}

		public void ClearWeapons()
		{
			_weaponIds.Clear();
		}

		public void AddWeapon(IReference reference, WeaponRef weaponRef)
		{
			_reference = reference;
			if (weaponRef != null && !_weaponIds.Contains(weaponRef.id))
				_weaponIds.Add(weaponRef.id);
		}

		public PlayerWeaponDescriptor GetWeapon(string id)
		{
			if (!_weaponIds.Contains(id))
				return null;
			return new PlayerWeaponDescriptor(id, InventoryUtils.GetUpgradesRef<WeaponUpgradeRef>(_reference, _gameState.Inventory.GetWeaponUpgrades(), id));
		}
	}
}
