using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// The shipped reference.xml / reference_override.xml, loaded as the game does:
	// ParseTables, postLoadProcess, ParsePatchingSchedule, RefreshEntities.
	public class ReferenceDataTests
	{
		internal static Reference LoadShipped()
		{
			Reference reference = ReferenceReader.ReadAndParse();
			reference.ParsePatchingSchedule(new MemoryStream(ReferenceReader.ReadOverride()));
			reference.RefreshEntities();
			return reference;
		}

		[Fact]
		public void ShippedDataLoadsWithWhatANewPlayerNeeds()
		{
			Reference reference = LoadShipped();

			foreach (string id in new[] { "initial", "cheated_tutorial_before_PvP", "cheated_tutorial", "tutorial_missions" })
			{
				GameStateRef state = reference.Get<GameStateRef>(id);
				Assert.All(state.GetWeapons(), w => reference.Get<PlayerWeaponRef>(w));
				Assert.All(state.GetConsumables(), c => Assert.True(state.GetConsumableCount(c) > 0));
			}
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, reference.GetAll<PlayerLevelRef>().Select(l => l.level_index));
			Assert.Contains(reference.GetAll<PlayerLevelRef>(), l => l.level_experience == 0);
			foreach (string key in new[] { "energy_max_bars", "energy_restore_time", "vp_win", "vp_lose", "max_leaderboards_entries",
				"max_leaderboards_entries_pvp_event", "max_battlelog_messages_count", "tc_reward_overwhelm_percent_to_warn" })
			{
				reference.GetInt(key);
			}
			CountableItem.fromString(reference.GetString("pvp_find_currency"));
			foreach (string key in new[] { "tutorial_assault_id", "tutorial_heavy_id", "tutorial_tesla_id" })
			{
				Assert.NotNull(reference.GetAll<StoreItemRef>().Find(s => s.item_id == reference.GetString(key)));
			}
			Assert.Equal("brg_tier_1", reference.GetCurrentBaseRoomSetGroupId(new List<string>()));
			Assert.Equal(1000f, reference.GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap, 1, new List<string>()));
			Assert.NotEmpty(reference.Get<PVPEventRef>("test_event01").rewards);
			List<StoreItemRef> items = reference.GetAll<StoreItemRef>();
			Assert.All(reference.GetAll<UpgradeRef>(), u => Assert.Contains(items, s => s.item_id == u.id));
			Assert.All(reference.GetAll<EntityRef>().Where(e => e is PlayerWeaponRef || e is BaseUnitSetRef), e =>
				Assert.Contains(reference.GetAll<UpgradeRequirementsRef>(), r => r.upgradable_item_id == e.id && r.upgrade_tier == 1));
		}
	}
}
