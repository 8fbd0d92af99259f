using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issue 4: the start offline, through the boot level, and loading saved progress.
	public class BootTests
	{
		[Fact]
		public void SavedPlayerPastTheTutorialBootsToTheLandingScreen()
		{
			GameRun.StartSavedPlayer();

			Assert.Null(Env.tutorial);
			Assert.Equal((int)Level.MenuLevel, Application.loadedLevel);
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

		[Fact]
		public void ChangedSettingsAreSavedAndLoadedAfterARestart()
		{
			GameRun.StartSavedPlayer();
			GameSettingsData settings = Env.play.rules.gameState.gameSettingsData;
			settings.MusicEnabled = false;
			settings.SensivityLevel = 7;
			Env.play.SetGameSettings(settings);
			GameRun.RunFrames(5);

			GameRun.Start();

			Assert.NotSame(settings, Env.play.rules.gameState.gameSettingsData);
			Assert.False(Env.play.rules.gameState.gameSettingsData.MusicEnabled);
			Assert.Equal(7, Env.play.rules.gameState.gameSettingsData.SensivityLevel);
		}
	}
}
