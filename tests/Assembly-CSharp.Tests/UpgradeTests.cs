using System;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issue 6: weapon and base upgrades, timed upgrades, supply and energy.
	public class UpgradeTests
	{
		// A saved player past the tutorial, as GameRun.StartSavedPlayer, with the state changed first.
		static void StartSavedPlayer(Action<GameState> change)
		{
			GameRun.NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			change(state);
			GameRun.Save(state);
			Restart();
		}

		static void Restart()
		{
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		static GameState State
		{
			get { return Env.play.rules.gameState; }
		}

		// The landing screen's weapon plate.
		static UpgradesScreen OpenWeaponUpgrades(WeaponType type)
		{
			GameRun.Tap(((LandingScreen)ScreensManager.Instance.GetCurrentScreen()).GetPlateForType(type));
			return (UpgradesScreen)ScreensManager.Instance.GetCurrentScreen();
		}

		// A buy button of the selected upgrade: its panel stays shown while the node is selected (three seconds on).
		static void TapBuy(UpgradesScreen screen, CountableItem.Type currency)
		{
			GameRun.RunFrames(90);
			GameRun.Tap(Array.Find(screen.UpgradeInfoPlate.BuyButtons.GetComponentsInChildren<StoreBuyButton>(), b => b.Currency == currency));
		}

		[Fact]
		public void TappingAWeaponOpensItsTreeAndBuyingAnUpgradeRaisesItsPowerAndIsSaved()
		{
			GameRun.StartSavedPlayer();
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			Assert.Equal("w_assault_01", screen.GetUpgradeableItemId());
			TreeNodePlate damage1 = screen.GetPlateForUpgradeId("wu_assault_01_damage_1");
			Assert.Equal(TreeNodePlateState.AVAILABLE, damage1.State);
			Assert.Equal(TreeNodePlateState.LOCKED, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);
			UpgradeParameterPlate damageRow = Array.Find(screen.Parameters, p => p.Id == "damage_value");
			UpgradeParameterPlate clipRow = Array.Find(screen.Parameters, p => p.Id == "clip_size");
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;

			GameRun.Tap(damage1);
			TapBuy(screen, CountableItem.Type.sc);
			// A second after the buy the screen selects the next upgrade and types the rows' values anew (0.2 s): past both.
			GameRun.RunFrames(45);

			Assert.Equal(TreeNodePlateState.EARNED, damage1.State);
			Assert.Equal(TreeNodePlateState.AVAILABLE, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
			Assert.Equal("2", damageRow.ValueLabel.nonLocalizedText);
			GameRun.Tap(screen.GetPlateForUpgradeId("wu_assault_01_damage_2"));
			GameRun.RunFrames(30);
			Assert.EndsWith("+3", damageRow.ValueLabel.nonLocalizedText);
			Assert.Equal("0", clipRow.ValueLabel.nonLocalizedText);
			GameRun.Start();
			Assert.True(Env.play.rules.gameState.Inventory.HasUpgrade("wu_assault_01_damage_1"));
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
		}
	
		// Bought short of soft currency through the conversion dialog, the upgrade runs in the watchdog, its timer and hard-currency
		// button shown, while the screen moves on to the next one; after a new launch it still runs, and tapped again, hard currency finishes it.
		[Fact]
		public void ATimedUpgradeBoughtThroughTheConversionDialogCountsDownAcrossALaunchAndHardCurrencyFinishesIt()
		{
			StartSavedPlayer(s => { s.PlayerData.Experience = 100; s.Inventory.AddWeaponUpgrade("wu_assault_01_damage_1"); s.Inventory.ConsumeSoftCurrency(700); });
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			TreeNodePlate damage2 = screen.GetPlateForUpgradeId("wu_assault_01_damage_2");
			GameRun.Tap(damage2);
			TapBuy(screen, CountableItem.Type.sc);
			GameRun.Tap("CurrencyConversionDialog/ButtonConvert");
			AssertTimerAndSpeedUpShown(screen);
			// A second after the buy the screen selects the next upgrade.
			GameRun.RunFrames(45);

			WatchdogItem item = Env.watchdog.GetItem("si_wu_assault_01_damage_2");
			Assert.InRange((item.ExpirationTime - DateTime.UtcNow).TotalSeconds, 590, 600);
			Assert.False(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(TreeNodePlateState.EARNED, damage2.State);
			Assert.False(damage2.Selected);
			Restart();
			Assert.NotNull(Env.watchdog.GetItem("si_wu_assault_01_damage_2"));
			Assert.False(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(0, State.Inventory.SoftCurrency);
			Assert.Equal(20 - 2, State.Inventory.HardCurrency);

			screen = OpenWeaponUpgrades(WeaponType.Assault);
			// The bought one first: its panel hides.
			GameRun.Tap(screen.GetPlateForUpgradeId("wu_assault_01_damage_1"));
			GameRun.RunFrames(30);
			Assert.False(screen.UpgradeInfoPlate.BuyButtons.gameObject.activeSelf);
			GameRun.Tap(screen.GetPlateForUpgradeId("wu_assault_01_damage_2"));
			AssertTimerAndSpeedUpShown(screen);
			item = Env.watchdog.GetItem("si_wu_assault_01_damage_2");
			int price = Env.play.rules.GetConvertedHCPrice(CountableItem.Type.time, (int)(item.ExpirationTime - DateTime.UtcNow).TotalSeconds);
			TapBuy(screen, CountableItem.Type.hc);
			GameRun.RunFrames(90);

			Assert.Null(Env.watchdog.GetItem("si_wu_assault_01_damage_2"));
			Assert.Equal("5", Array.Find(screen.Parameters, p => p.Id == "damage_value").ValueLabel.nonLocalizedText);
			Assert.Matches("^2( |$)", Array.Find(screen.Parameters, p => p.Id == "clip_size").ValueLabel.nonLocalizedText);
			Assert.Equal(1, price);
			GameRun.Start();
			Assert.True(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(20 - 2 - 1, State.Inventory.HardCurrency);
			Assert.Equal(10 + 5 + 6, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
		}

		static void AssertTimerAndSpeedUpShown(UpgradesScreen screen)
		{
			PanelBuyButtons buyButtons = screen.UpgradeInfoPlate.BuyButtons;
			Assert.True(buyButtons.TimerLabel.gameObject.activeInHierarchy);
			Assert.Matches("^(10:00|09:[0-5][0-9])$", buyButtons.TimerLabel.Label.nonLocalizedText);
			Assert.Contains(buyButtons.GetComponentsInChildren<StoreBuyButton>(), b => b.Currency == CountableItem.Type.hc && b.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AnUpgradeIsLockedUntilItsParentsAndItsLevelsRequiredCountAreOwned()
		{
			StartSavedPlayer(s => s.Inventory.AddWeaponUpgrade("wu_assault_01_clip_1"));
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			TreeNodePlate damage2 = screen.GetPlateForUpgradeId("wu_assault_01_damage_2");
			Assert.Equal(TreeNodePlateState.LOCKED, damage2.State);
			GameRun.Tap(damage2);
			Assert.True(screen.UpgradeInfoPlate.LockedLabel.gameObject.activeSelf);
			Assert.False(damage2.Selected);

			StartSavedPlayer(s => s.Inventory.AddBaseUpgrade("bu_tier_1"));
			Assert.True(Env.play.rules.IsUpgradeLocked("bu_vault_t2_1"));
			StartSavedPlayer(s =>
			{
				foreach (string id in new[] { "bu_vault_1", "bu_vault_2", "bu_supply_1", "bu_generation_1", "bu_tier_1" })
					s.Inventory.AddBaseUpgrade(id);
			});
			Assert.False(Env.play.rules.IsUpgradeLocked("bu_vault_t2_1"));
		}
	
		[Fact]
		public void AnUpgradeCompletesWhenItsTimeIsUpOnTheOpenScreenOrWhileTheGameWasOff()
		{
			Action<GameState> timing = s =>
			{
				s.PlayerData.Experience = 100;
				s.Inventory.AddWeaponUpgrade("wu_assault_01_damage_1");
				s.WatchdogItems.Add(new WatchdogItem { Id = "si_wu_assault_01_damage_2", ExpirationTime = DateTime.UtcNow.AddSeconds(600) });
			};
			StartSavedPlayer(timing);
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			TreeNodePlate damage2 = screen.GetPlateForUpgradeId("wu_assault_01_damage_2");
			Assert.False(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));

			Env.watchdog.GetItem("si_wu_assault_01_damage_2").ExpirationTime = DateTime.UtcNow.AddSeconds(-1);
			GameRun.RunFrames(3);

			Assert.Null(Env.watchdog.GetItem("si_wu_assault_01_damage_2"));
			Assert.True(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(TreeNodePlateState.EARNED, damage2.State);
			Assert.Equal(10 + 5 + 6, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));

			StartSavedPlayer(s => { timing(s); s.WatchdogItems[0].ExpirationTime = DateTime.UtcNow.AddSeconds(-1); });
			GameRun.RunFrames(3);
			Assert.True(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Empty(State.WatchdogItems);
		}
	
		[Fact]
		public void TheBaseTabOpensTheBaseTreeAndOfflineItsBuyIsRefusedWithNothingSpent()
		{
			GameRun.StartSavedPlayer();
			GameRun.Tap("2. ButtonBase");
			UpgradesScreen screen = (UpgradesScreen)ScreensManager.Instance.GetCurrentScreen();
			Assert.Equal("base_units_01", screen.GetUpgradeableItemId());
			Assert.False(ScreensManager.Instance.TopBoard.BackButton.activeSelf);
			Assert.Equal(TreeNodePlateState.AVAILABLE, screen.GetPlateForUpgradeId("bu_vault_1").State);
			Assert.Equal(TreeNodePlateState.LOCKED, screen.GetPlateForUpgradeId("bu_vault_2").State);
			Assert.Null(screen.GetPlateForUpgradeId("bu_tier_1"));
			Assert.True(screen.BaseTierUpgradePlate.Locked.activeSelf);
			int tc = State.Inventory.ThirdCurrency;

			GameRun.Tap(screen.GetPlateForUpgradeId("bu_vault_1"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>());
			TapBuy(screen, CountableItem.Type.tc);

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>());
			Assert.False(State.Inventory.HasUpgrade("bu_vault_1"));
			Assert.Equal(tc, State.Inventory.ThirdCurrency);
			Restart();
			Assert.False(State.Inventory.HasUpgrade("bu_vault_1"));
			Assert.Equal(tc, State.Inventory.ThirdCurrency);
		}

		[Fact]
		public void ATierUpgradeFinishedWhileAwayRaisesTheBaseTierCapsAndMovesItToTheNextRoomSetGroup()
		{
			StartSavedPlayer(s =>
			{
				foreach (string id in new[] { "bu_vault_1", "bu_vault_2", "bu_supply_1", "bu_generation_1" })
					s.Inventory.AddBaseUpgrade(id);
				s.WatchdogItems.Add(new WatchdogItem { Id = "si_bu_tier_1", ExpirationTime = DateTime.UtcNow.AddSeconds(-1) });
			});
			BaseDescriptor before = new BaseDescriptor(null, "base_units_01", InventoryUtils.GetUpgradesRef<BaseUpgradeRef>(Env.play.reference, new System.Collections.Generic.List<string> { "bu_vault_1", "bu_vault_2", "bu_supply_1", "bu_generation_1" }, "base_units_01"));
			Assert.Equal(1, before.Tier);
			Assert.Equal(1000 + 500 + 1000, before.vault_cap);
			GameRun.RunFrames(3);

			Assert.True(State.Inventory.HasUpgrade("bu_tier_1"));
			BaseDescriptor after = Env.play.GetEquippedBaseDescriptor();
			Assert.Equal(2, after.Tier);
			Assert.Equal(2, after.UpgradeTier);
			Assert.Equal(1000 + 500 + 1000 + 1500, after.vault_cap);
			Assert.Equal(200 + 100 + 200, after.supply_cap);
			Assert.Equal(60 + 30, after.tc_generation_per_hour);
			Assert.Equal(after.vault_cap, Env.supplyCollector.maxVaultForSupply);
			Assert.Equal(after.supply_cap, Env.supplyCollector.supplyCap);
			Assert.Equal("brs_t2_a", State.Inventory.GetBaseRoomSet());
			Assert.Equal(20 + 5 + 8 + 5 + 5 + 20, Env.play.GetPower(after));
		}

		[Fact]
		public void PowerSumsTheItemsOwnPowerAndItsOwnedUpgradesOnTheLandingScreen()
		{
			StartSavedPlayer(s =>
			{
				foreach (string id in new[] { "wu_assault_01_damage_1", "wu_assault_01_clip_1", "wu_assault_01_damage_2", "wu_sniper_01_damage_1" })
					s.Inventory.AddWeaponUpgrade(id);
				s.Inventory.AddBaseUpgrade("bu_vault_1");
				s.Inventory.AddBaseUpgrade("bu_supply_1");
			});
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();

			Assert.Equal("24", ((WeaponPlate)landing.GetPlateForType(WeaponType.Assault)).PowerLabel.nonLocalizedText);
			Assert.Equal("15", ((WeaponPlate)landing.GetPlateForType(WeaponType.Sniper)).PowerLabel.nonLocalizedText);
			Assert.Equal("30", landing.BasePowerLabel.nonLocalizedText);
		}

		[Fact]
		public void SupplyGrowsPerHourUpToTheSupplyCapAndCollectingStopsAtTheVaultCap()
		{
			DateTime now = DateTime.UtcNow;
			StartSavedPlayer(s => { s.PlayerData.SupplyCount = 10; s.PlayerData.LastTimeOfCollectSupply = now.AddHours(-2); });
			Assert.Equal(10 + 2 * 60, Env.play.rules.GetAvailableSupply(now));
			Assert.Equal(130, Env.play.rules.GetCollectableSupplyCount(now));

			StartSavedPlayer(s => { s.PlayerData.LastTimeOfCollectSupply = now.AddHours(-10); s.Inventory.AddThirdCurrency(850); });
			Assert.Equal(200, Env.play.rules.GetAvailableSupply(now));
			Assert.Equal(1000 - 950, Env.play.rules.GetCollectableSupplyCount(now));
		}

		// The energy dialog, whose items restore energy, opens only online; the items' rule holds.
		[Fact]
		public void OfflineTheTopBoardRefusesTheEnergyDialogAndEnergyItemsRestoreEnergyUpToTheMaximum()
		{
			StartSavedPlayer(s =>
			{
				s.PlayerData.EnergyBars = 1;
				s.PlayerData.LastEnergyWaistOrRestore = DateTime.UtcNow;
				s.Inventory.AddCountableItem("one_energy_recharger", 1);
				s.Inventory.AddCountableItem("full_energy_recharger", 1);
			});
			TopBoard top = ScreensManager.Instance.TopBoard;
			Assert.Null(UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>());
			GameRun.Tap("ButtonEnergy");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<EnergyDialog>());

			Env.play.ConsumeEnergyItem(CountableItem.Type.one_energy_recharger);
			Assert.Equal(2, State.PlayerData.EnergyBars);
			Env.play.ConsumeEnergyItem(CountableItem.Type.full_energy_recharger);
			GameRun.RunFrames(2);

			Assert.Equal(5, State.PlayerData.EnergyBars);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_FULL"), top.EnergyTimer.Label.nonLocalizedText);
			Restart();
			Assert.Equal(5, State.PlayerData.EnergyBars);
			Assert.Equal(0, State.Inventory.GetCountableItemCount("one_energy_recharger"));
			Assert.Equal(0, State.Inventory.GetCountableItemCount("full_energy_recharger"));
		}

		[Fact]
		public void EnergyRegeneratesOneBarPerRestoreTimeUpToTheMaximum()
		{
			DateTime last = DateTime.UtcNow.AddSeconds(-(2 * 900 + 10));
			StartSavedPlayer(s => { s.PlayerData.EnergyBars = 1; s.PlayerData.LastEnergyWaistOrRestore = last; });
			GameRun.RunFrames(3);
			Assert.Equal(3, State.PlayerData.EnergyBars);
			Assert.Equal(last.AddSeconds(2 * 900), State.PlayerData.LastEnergyWaistOrRestore);

			StartSavedPlayer(s => { s.PlayerData.EnergyBars = 4; s.PlayerData.LastEnergyWaistOrRestore = last.AddHours(-10); });
			GameRun.RunFrames(3);
			Assert.Equal(5, State.PlayerData.EnergyBars);
		}

		[Fact]
		public void ArmorDamageReachingItsDurabilityRemovesTheArmor()
		{
			StartSavedPlayer(s => { s.Inventory.AddArmor(new ArmorData { Id = "armor_light", SufferedDamage = 90 }); s.Inventory.EquipArmor("armor_light"); });
			Assert.True(Env.play.rules.SetArmorSufferedDamageAfterMission(5));
			Assert.Equal(95, State.Inventory.GetEquippedArmor().SufferedDamage);

			Assert.True(Env.play.rules.SetArmorSufferedDamageAfterMission(30));
			Assert.Null(State.Inventory.GetEquippedArmor());
			Assert.False(State.Inventory.HasArmor("armor_light"));
		}
	}
}
