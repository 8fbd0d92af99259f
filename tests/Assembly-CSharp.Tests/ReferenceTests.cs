using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	public class ReferenceTests
	{
		internal static Reference Load(string rows, string patches = null)
		{
			Reference reference = new Reference();
			reference.ParseTables(Stream("<reference>" + rows + "</reference>"));
			reference.postLoadProcess();
			if (patches != null)
			{
				reference.ParsePatchingSchedule(Stream("<reference_override>" + patches + "</reference_override>"));
			}
			reference.RefreshEntities();
			return reference;
		}

		internal static Stream Stream(string text)
		{
			return new MemoryStream(Encoding.UTF8.GetBytes(text));
		}

		const string Units =
			"<CommonRef id='energy_max_bars' value='5'/><CommonRef id='store_auto_rotate_speed' value='2.5'/>" +
			"<GuardRef id='guard_1' enemyClass='guard' level='1' behaviour='ai'/>" +
			"<BossRef id='boss_1' enemyClass='boss' level='5'/><SentryGunRef id='sentry_1' level='2'/>";

		[Fact]
		public void GetResolvesOneIdSpaceAcrossSubclassesAndFindAnswersNull()
		{
			Reference reference = Load(Units);

			Assert.IsType<BossRef>(reference.Get<EntityRef>("boss_1"));
			Assert.IsType<BossRef>(reference.Get<GuardRef>("boss_1"));
			Assert.Equal("BossRef", reference.Get<EntityRef>("boss_1").refClass);
			Assert.Null(reference.Find<SentryGunRef>("guard_1"));
			Assert.Null(reference.Find<EntityRef>("missing"));
			Assert.Throws<KeyNotFoundException>(() => reference.Get<EntityRef>("missing"));
			Assert.Throws<KeyNotFoundException>(() => reference.Get<SentryGunRef>("boss_1"));

			Assert.Equal(5, reference.GetInt("energy_max_bars"));
			Assert.Equal(2.5f, RefUtils.GetFloat(reference, "store_auto_rotate_speed"));
		}

		[Fact]
		public void GetAllIncludesSubclassesOfAnAbstractBase()
		{
			Reference reference = Load(Units);

			Assert.Equal(new[] { "guard_1", "boss_1", "sentry_1" }, reference.GetAll<DefensiveUnitRef>().ConvertAll(u => u.id));
			Assert.Equal(new[] { "guard_1", "boss_1" }, reference.GetAll<GuardRef>().ConvertAll(u => u.id));
			Assert.Empty(reference.GetAll<ArmorRef>());
		}

		[Fact]
		public void ParseTablesRejectsUnknownClassesFieldsAndRepeatedIds()
		{
			Assert.Throws<FormatException>(() => Load("<NoSuchRef id='a'/>"));
			Assert.Throws<FormatException>(() => Load("<CommonRef id='a' valu='1'/>"));
			Assert.Throws<FormatException>(() => Load("<CommonRef id='a'/><ArmorRef id='a'/>"));
			Assert.Contains("durability=\"x\"", Assert.Throws<FormatException>(() => Load("<ArmorRef id='a' durability='x'/>")).Message);
		}

		[Fact]
		public void FieldsAreConvertedByTheirType()
		{
			Reference reference = Load(
				"<VIPEventRewardRef id='r1' hc='5'/><VIPEventRewardRef id='r2' hc='3'/>" +
				"<VIPEventRef id='vip' begin_date_utc='2026-03-01T12:00:00Z' autorun='true' reward_ids='r1, r2'/>" +
				"<CVAOfferRef id='cva' missionType='PVE,PVP' adColonyZoneIds='z1,z2' periodInHours='24'/>" +
				"<PlayerLevelRef id='l1' level_index='1' pvp_find_prices_int='10,20'/>" +
				"<PlayerWeaponRef id='w' type='Sniper' fire_type='charged' damage_value='1.5' consumableType='law_rocket'/>");

			VIPEventRef vip = reference.Get<VIPEventRef>("vip");
			Assert.Equal(new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc), vip.begin_date_utc);
			Assert.True(vip.autorun);
			Assert.Equal(new[] { "r2", "r1" }, vip.rewards.ConvertAll(r => r.id));
			CVAOfferRef cva = reference.Get<CVAOfferRef>("cva");
			Assert.Equal(CVAOfferRef.MissionType.PVE | CVAOfferRef.MissionType.PVP, cva.missionType);
			Assert.Equal(new List<string> { "z1", "z2" }, cva.adColonyZoneIds);
			Assert.Equal(new List<int> { 10, 20 }, reference.Get<PlayerLevelRef>("l1").pvp_find_prices_int);
			PlayerWeaponRef weapon = reference.Get<PlayerWeaponRef>("w");
			Assert.Equal(WeaponType.Sniper, weapon.type);
			Assert.Equal(1.5f, weapon.damage_value);
			Assert.Equal(CountableItem.Type.law_rocket, weapon.consumableType);
		}

		[Fact]
		public void ConvertedListDecodesRecords()
		{
			List<RoomWaveSet> sets = RefUtils.ReadAll<RoomWaveSet>(
				"Room=room_1,NodeSet=nodes_a,Weapon1=Sniper,Weapon2=Heavy,Consumable1=frag_grenade,Consumable2=medkit;Room=room_2");
			Assert.Equal(2, sets.Count);
			Assert.Equal("nodes_a", sets[0].NodeSet);
			Assert.Equal(new[] { WeaponType.Sniper, WeaponType.Heavy }, sets[0].GetAvailableWeapons());
			Assert.Equal(CountableItem.Type.frag_grenade, sets[0].Consumable1);
			Assert.Equal("room_2", sets[1].Room);
			Assert.Empty(RefUtils.ReadAll<RoomWaveSet>(null));
			Assert.Empty(RefUtils.ReadAll<RoomWaveSet>(""));

			Reference reference = Load(
				"<WeaponRef id='w'/><WeaponUpgradeRef id='u' upgradable_item_id='w' parameter_id='clip_size' parameter_value='1'" +
				" convertedList='a_parameter_id=clip_size,a_parameter_value=2.5;a_parameter_id=fire_rate,a_parameter_value=1'/>" +
				"<ConversionRef id='c' from_type='time' to_type='hc' points='value=0,result=0;value=60,result=2'/>");
			UpgradeRef upgrade = reference.Get<UpgradeRef>("u");
			Assert.Equal(new[] { "clip_size", "fire_rate" }, upgrade.upgradeParameters.ConvertAll(p => p.a_parameter_id));
			Assert.Equal(2.5f, upgrade.upgradeParameters[0].a_parameter_value);
			ConversionRef conversion = reference.Get<ConversionRef>("c");
			Assert.Equal((int)CountableItem.Type.time, (int)conversion.from_type);
			Assert.Equal(60, conversion.points[1].value);
			Assert.Equal(2, conversion.points[1].result);
		}

		[Fact]
		public void OverrideChangesAccessorsOnlyInsideItsTimeWindow()
		{
			const string rows = "<CategoryRef id='cat'/><CurrencyRef id='sc'/>" +
				"<StoreItemRef id='si' item_id='sc' category_id='cat' price_SC='100' lid_badge_text='NEW'/>" +
				"<OneTimeOfferRef id='oto' store_item_id='si' owns_guns_all='w1'/>";
			DateTime now = DateTime.UtcNow;
			Func<DateTime, DateTime, string> patch = (start, end) =>
				"<patch id='sale'><timing start='" + start.ToString("o") + "' end='" + end.ToString("o") + "'/>" +
				"<StoreItemRef id='si' price_SC='50' hidden='true' lid_badge_text='SALE'/>" +
				"<OneTimeOfferRef id='oto' owns_guns_all='w2,w3'/></patch>";

			Reference open = Load(rows, patch(now.AddHours(-1), now.AddHours(1)));
			StoreItemRef item = open.Get<StoreItemRef>("si");
			Assert.Equal(50, item.Get_price_SC());
			Assert.True(item.Get_hidden());
			Assert.Equal("SALE", item.Get_lid_badge_text());
			Assert.Equal(100, item.price_SC);
			Assert.Equal(new List<string> { "w2", "w3" }, open.Get<OneTimeOfferRef>("oto").Get_owns_guns_all());

			foreach (Reference closed in new[] { Load(rows, patch(now.AddHours(-3), now.AddHours(-1))), Load(rows, patch(now.AddHours(1), now.AddHours(2))), Load(rows) })
			{
				StoreItemRef plain = closed.Get<StoreItemRef>("si");
				Assert.Equal(100, plain.Get_price_SC());
				Assert.False(plain.Get_hidden());
				Assert.Equal("NEW", plain.Get_lid_badge_text());
				Assert.Equal(new List<string> { "w1" }, closed.Get<OneTimeOfferRef>("oto").Get_owns_guns_all());
			}
		}

		[Fact]
		public void TimingsGiveTheOpenOrNextWindow()
		{
			DateTime now = new DateTime(2026, 6, 1, 0, 0, 0, DateTimeKind.Utc);
			Reference reference = Load("<CommonRef id='c' value='1'/>",
				"<patch id='p'><timing start='2026-05-01T00:00:00Z' end='2026-05-02T00:00:00Z'/>" +
				"<timing start='2026-05-31T00:00:00Z' end='2026-06-02T00:00:00Z'/>" +
				"<timing start='2026-07-01T00:00:00Z' end='2026-07-02T00:00:00Z'/><CommonRef id='c' value='2'/></patch>");

			var timings = reference.patchingSchedule.patches[0].timings;
			Assert.Null(timings[0].GetCloseRange(now));
			Assert.Equal(new DateTime(2026, 6, 2, 0, 0, 0, DateTimeKind.Utc), timings[1].GetCloseRange(now).end);
			Assert.Equal(new DateTime(2026, 7, 1, 0, 0, 0, DateTimeKind.Utc), timings[2].GetCloseRange(now).start);
		}

		[Fact]
		public void BaseTierParametersAndRoomSetsFollowTheOwnedUpgrades()
		{
			Reference reference = Load(
				"<CommonRef id='vault_cap' value='1000'/><BaseInfoRef id='t1' tier='1'/><BaseInfoRef id='t2' tier='2'/>" +
				"<BaseUnitSetRef id='units'/><RoomRef id='room'/>" +
				"<BaseUpgradeRef id='vault_1' upgradable_item_id='units' tier='1' level='1' parameter_type='vault_cap' parameter_id='vault_cap' parameter_value='500'/>" +
				"<BaseUpgradeRef id='tier_1' parent='vault_1' upgradable_item_id='units' tier='1' level='2' parameter_type='tier' parameter_id='tier' parameter_value='1'" +
				" convertedList='a_parameter_id=vault_cap,a_parameter_value=2000'/>" +
				"<BaseRoomSetGroupRef id='group_1' level='1'/><BaseRoomSetGroupRef id='group_2' level='2' upgrades_required='tier_1'/>" +
				"<BaseRoomSetRef id='set_1' group_id='group_1' convertedList='Room=room'/><BaseRoomSetRef id='set_2' group_id='group_2' convertedList='Room=room'/>");
			List<string> none = new List<string>();
			List<string> all = new List<string> { "vault_1", "tier_1" };

			Assert.Equal(1, reference.GetInitBaseTier(none));
			Assert.Equal(2, reference.GetInitBaseTier(all));
			Assert.Equal(1000f, reference.GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap, 1, none));
			Assert.Equal(1500f, reference.GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap, 1, new List<string> { "vault_1" }));
			Assert.Equal(3500f, reference.GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap, 2, all));
			Assert.Equal(0f, reference.GetInitBaseParameter(BaseUpgradeRef.Type.supply_cap, 2, all));
			Assert.Equal("group_1", reference.GetCurrentBaseRoomSetGroupId(none));
			Assert.Equal("set_1", RefUtils.GetRandomBaseRoomSetId(reference, none));
			Assert.Equal("group_2", reference.GetCurrentBaseRoomSetGroupId(all));
			Assert.Equal("set_2", reference.GetRandomBaseRoomSetId(all));
		}
	}
}
