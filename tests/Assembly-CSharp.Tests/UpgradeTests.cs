using System;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;

namespace AssemblyCSharp.Tests
{
	// Issue 6: weapon and base upgrades, timed upgrades, supply and energy.
	public class UpgradeTests
	{
		// The screen's prefab moves its lock line with an animation named "change"; the blank prefab gets it here.
		static void GiveTheUpgradesPrefabItsLockLine()
		{
			GameObject prefab = (GameObject)Resources.Load("GUI/Menu/Prefabs/Screens/UpgradesScreen");
			prefab.GetComponent<UpgradesScreen>().LockLine.GetComponent<UIAnimationMoveAbsolute>().id = "change";
		}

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

		static UpgradesScreen OpenWeaponUpgrades(WeaponType type)
		{
			GiveTheUpgradesPrefabItsLockLine();
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();
			landing.GetPlateForType(type).gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			GameRun.RunFrames(2);
			return (UpgradesScreen)ScreensManager.Instance.GetCurrentScreen();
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
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;

			damage1.gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			screen.OnBuyButtonPressed(CountableItem.Type.sc, 200);
			GameRun.RunFrames(5);

			Assert.Equal(TreeNodePlateState.EARNED, damage1.State);
			Assert.Equal(TreeNodePlateState.AVAILABLE, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
			GameRun.Start();
			Assert.True(Env.play.rules.gameState.Inventory.HasUpgrade("wu_assault_01_damage_1"));
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
		}
	
		[Fact]
		public void ATimedUpgradeCountsDownInTheWatchdogAndHardCurrencyFinishesIt()
		{
			StartSavedPlayer(s => { s.PlayerData.Experience = 100; s.Inventory.AddWeaponUpgrade("wu_assault_01_damage_1"); });
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			TreeNodePlate damage2 = screen.GetPlateForUpgradeId("wu_assault_01_damage_2");
			damage2.gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			screen.OnBuyButtonPressed(CountableItem.Type.sc, 500);
			GameRun.RunFrames(5);

			WatchdogItem item = Env.watchdog.GetItem("si_wu_assault_01_damage_2");
			Assert.InRange((item.ExpirationTime - DateTime.UtcNow).TotalSeconds, 590, 600);
			Assert.False(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(TreeNodePlateState.EARNED, damage2.State);
			Assert.True(screen.UpgradeInfoPlate.BuyButtons.TimerLabel.gameObject.activeSelf);
			Assert.Matches("^(10:00|09:5[0-9])$", screen.UpgradeInfoPlate.BuyButtons.TimerLabel.Label.nonLocalizedText);
			Assert.Equal(1000 - 500, State.Inventory.SoftCurrency);

			Restart();
			Assert.NotNull(Env.watchdog.GetItem("si_wu_assault_01_damage_2"));
			int hc = State.Inventory.HardCurrency;
			screen = OpenWeaponUpgrades(WeaponType.Assault);
			screen.GetPlateForUpgradeId("wu_assault_01_damage_2").gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			int price = Env.play.rules.GetConvertedHCPrice(CountableItem.Type.time, (int)(Env.watchdog.GetItem("si_wu_assault_01_damage_2").ExpirationTime - DateTime.UtcNow).TotalSeconds);
			screen.OnBuyButtonPressed(CountableItem.Type.hc, 0);
			GameRun.RunFrames(5);

			Assert.Null(Env.watchdog.GetItem("si_wu_assault_01_damage_2"));
			Assert.Equal(1, price);
			GameRun.Start();
			Assert.True(State.Inventory.HasUpgrade("wu_assault_01_damage_2"));
			Assert.Equal(hc - 1, State.Inventory.HardCurrency);
			Assert.Equal(10 + 5 + 6, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
		}

		[Fact]
		public void AnUpgradeIsLockedUntilItsParentsAndItsLevelsRequiredCountAreOwned()
		{
			StartSavedPlayer(s => s.Inventory.AddWeaponUpgrade("wu_assault_01_clip_1"));
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			Assert.Equal(TreeNodePlateState.LOCKED, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);

			StartSavedPlayer(s => { });
			Assert.True(Env.play.rules.IsUpgradeLocked("wu_assault_01_damage_2"));
			Assert.False(Env.play.rules.IsUpgradeLocked("wu_assault_01_damage_1"));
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
	}
}
