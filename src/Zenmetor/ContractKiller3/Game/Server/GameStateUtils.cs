/*
 * Helpers for GameState: adding and equipping a weapon in an inventory, and replacing null fields
 * in loaded state.
 */
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Game;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public static class GameStateUtils
	{
		public static void AddAndEquipWeapon(IReference reference, InventoryData inventory, string weaponId)
		{
			var weaponRef = reference.Find<PlayerWeaponRef>(weaponId);
			inventory.AddWeapon(weaponId);
			inventory.EquipWeapon(weaponId);
		}

		/// <summary>
		/// Extension method that replaces a null BragData and a null PendingVIPEventRewards list
		/// with empty instances. PlayRulesVIPEvent reads that list without null checks.
		/// state.PlayerData itself must not be null.
		/// </summary>
		public static void CheckAndFixNullValues(this GameState state)
		{
			if (state.BragData == null)
			{
				state.BragData = new BragData();
			}

			if (state.PlayerData.PendingVIPEventRewards == null)
			{
				state.PlayerData.PendingVIPEventRewards = new List<string>();
			}
		}
	}
}
