using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issues 4 and 14: the start offline, through the boot level, loading saved progress, and where a saved player gets by taps.
	public class BootTests
	{
		// On its first landing the install gifts show (once: the save keeps installRewards510), closed by their button;
		// they are only pictured, nothing is given.
		[Fact]
		public void SavedPlayerPastTheTutorialBootsToTheLandingScreen()
		{
			GameRun.StartSavedPlayer();

			Assert.Null(Env.tutorial);
			Assert.Equal((int)Level.MenuLevel, Application.loadedLevel);
			GameRun.CloseNewBattles();
			GameRun.Tap("InstallRewardsDialog/ButtonOK");
			Assert.Null(Object.FindObjectOfType<InstallRewardsDialog>());

			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.RunFrames(2);
			Assert.Null(Object.FindObjectOfType<InstallRewardsDialog>());
			GameState initial = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			Assert.True(Env.play.rules.gameState.installRewards510);
			Assert.Equal(initial.Inventory.HardCurrency, Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.Equal(initial.Inventory.SoftCurrency, Env.play.rules.gameState.Inventory.SoftCurrency);
		}

		// A device whose culture writes decimals with a comma reads the reference's dot decimals (the PVP boss's levels) as written.
		[Fact]
		public void ASavedPlayerBootsUnderACommaDecimalCulture()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
			try
			{
				GameRun.StartSavedPlayer();
				Assert.Equal(2.5f, Env.play.reference.Get<AIBossPVPRef>("boss_pvp_settings").boss_sets[0].aiming_time);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ASavedPlayerGetsByTapsToEveryTabToSettingsAndToTheBaseUpgradesAndBack()
		{
			GameRun.StartSavedPlayer();
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();

			TapTo<StoreCategoriesScreen>("1. ButtonStore");
			TapTo<UpgradesScreen>("2. ButtonBase");
			TapTo<SocialScreen>("3. ButtonSocial");
			TapTo<PVPLandingScreen>("4. ButtonPVP");
			TapTo<PVECampaignScreen>("6. ButtonCampaign");
			TapTo<LandingScreen>("0. ButtonHome");
			TapTo<SettingsScreen>("ButtonSettings");
			TapTo<LandingScreen>("ButtonBack");

			Assert.True(landing.GetPlateForType(WeaponType.Sniper).gameObject.activeSelf);
			GameRun.Tap("ButtonSecondary");
			Assert.False(landing.GetPlateForType(WeaponType.Sniper).gameObject.activeSelf);
			Assert.True(landing.GetPlateForType(WeaponType.Heavy).gameObject.activeSelf);
			TapTo<UpgradesScreen>("ButtonBase");
			Assert.IsType<BaseDescriptor>(((UpgradesScreen)ScreensManager.Instance.GetCurrentScreen()).infoProvider);
			TapTo<LandingScreen>("0. ButtonHome");
		}

		static void TapTo<T>(string button) where T : BaseScreen
		{
			GameRun.Tap(button);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is T);
		}

		[Fact]
		public void NewPlayerWithABrokenSaveStartsTheTutorialWithTheInitialState()
		{
			GameRun.NewFolder();
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "offline_progress.json"), "{ broken", Encoding.UTF8);
			GameRun.Start();

			GameStateRef initial = Env.play.reference.Get<GameStateRef>("initial");
			InventoryData inventory = Env.play.rules.gameState.Inventory;
			Assert.NotNull(Env.tutorial);
			Assert.Equal(TutorialData.Step.Start, Env.play.rules.gameState.TutorialData.GetCurrentStep());
			Assert.Equal(initial.sc, inventory.SoftCurrency);
			Assert.Equal(initial.hc, inventory.HardCurrency);
			Assert.Equal(initial.tc, inventory.ThirdCurrency);
		}
	}
}
