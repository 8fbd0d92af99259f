using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	// A ready-made player state (new player, cheats); consumable_counts pairs with consumables.
	public class GameStateRef : EntityRef
	{
		public int sc;
		public int hc;
		public int tc;
		public int xp;
		public int pvp_energy;
		public int supply_count;
		public string base_unit_set;
		public string tutorial_step;
		public List<string> consumables = new List<string>();
		public List<int> consumable_counts = new List<int>();
		public List<string> weapons = new List<string>();
		public List<string> weapon_upgrades = new List<string>();
		public List<string> completed_missions = new List<string>();

		public IEnumerable<string> GetConsumables()
		{
			return consumables;
		}

		public int GetConsumableCount(string id)
		{
			return consumable_counts[consumables.IndexOf(id)];
		}

		public IEnumerable<string> GetWeapons()
		{
			return weapons;
		}

		public IEnumerable<string> GetWeaponUpgrades()
		{
			return weapon_upgrades;
		}

		public IEnumerable<string> GetCompletedMissions()
		{
			return completed_missions;
		}
	}
}
