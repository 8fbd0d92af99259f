using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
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
		static Reference LoadShipped()
		{
			Reference reference = new Reference();
			reference.ParseTables(new MemoryStream(Encoding.UTF8.GetBytes(((TextAsset)Resources.Load("Config/reference")).text)));
			reference.postLoadProcess();
			reference.ParsePatchingSchedule(new MemoryStream(Encoding.UTF8.GetBytes(((TextAsset)Resources.Load("Config/reference_override")).text)));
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
				Assert.All(state.GetCompletedMissions(), m => reference.Get<MissionRef>(m));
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
		}

		[Fact]
		public void MissionRefreshLinksRoomsChapterLocationAndOffers()
		{
			Reference reference = LoadShipped();

			MissionRef boss = reference.Get<MissionRef>("m_004");
			Assert.Equal(new[] { "room_warehouse_01", "room_villa_01" }, boss.room_wave_sets.Select(r => r.Room));
			Assert.Same(reference.Get<ChapterRef>("chapter_01"), boss.chapter_ref);
			Assert.Same(reference.Get<LocationRef>("loc_office"), boss.location_ref);
			Assert.Equal("boss", boss.mission_type_ref.id);
			Assert.Equal("m_003", boss.Parents.Single().id);

			MissionRef trial = reference.Get<MissionRef>("m_006");
			Assert.Equal("oto_tesla_trial", trial.one_time_offer_refs.Single().id);
			Assert.Equal("si_w_tesla_01", trial.weapon_trial_item.id);
			Assert.Equal(new[] { "m_006", "m_007" }, trial.missions_set_ref.missions.Select(m => m.id));
			Assert.All(reference.GetAll<MissionRef>(), m =>
			{
				reference.Get<RewardRef>(m.reward_id_win);
				reference.Get<RewardRef>(m.reward_id_lose);
			});
		}
	}
}
