using System.IO;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.SoundManager;

namespace AssemblyCSharp.Tests
{
	// Issue 10: settings, daily activities and bonus, achievements, DLC packs, notifications, rate-me, back key, network errors and restarts.
	public class SettingsTests
	{
		[Fact]
		public void SettingsChosenOnTheSettingsScreenAreAppliedAndSaved()
		{
			GameRun.StartSavedPlayer();
			OpenSettings();

			GameRun.Tap("Music/Off");
			GameRun.Tap("Sound/Off");
			GameRun.Tap("Sensitivity/High");
			GameRun.RunFrames(5);

			Assert.Equal(0f, SoundManager.Instance.VolumeMusic);
			Assert.Equal(0f, SoundManager.Instance.VolumeSounds);
			GameRun.Start();
			GameSettingsData saved = Env.play.rules.gameState.gameSettingsData;
			Assert.False(saved.MusicEnabled);
			Assert.False(saved.SoundsEnabled);
			Assert.Equal(2, saved.SensivityLevel);
		}

		[Fact]
		public void AboutCustomerCareAndCreditsShowTheChannelsTextAndVersion()
		{
			GameRun.StartSavedPlayer();
			OpenSettings();
			System.Environment.SetEnvironmentVariable("CK3_CHANNEL", "kCT");
			try
			{
				GameRun.Tap("ButtonAbout");
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("CK3_CHANNEL", null);
			}
			ScrollableDialog about = Object.FindObjectOfType<ScrollableDialog>();
			Assert.Equal("LID_ABOUT_TITLE", about.Title.nonLocalizedText);
			Assert.Equal("Contract Killer 3 (China Telecom)\nVersion 5.0.0", about.Message.nonLocalizedText);
			GameRun.Tap("ScrollableDialog/ButtonOK");

			GameRun.Tap("ButtonCustomerCare");
			Assert.Equal("glucn_menu_help_context", Object.FindObjectOfType<ScrollableDialog>().Message.nonLocalizedText);
			GameRun.Tap("ScrollableDialog/ButtonOK");

			GameRun.Tap("ButtonCredits");
			Assert.Equal("LID_CREDITS_MESSAGE", Object.FindObjectOfType<ScrollableDialog>().Message.nonLocalizedText);
			GameRun.Tap("ScrollableDialog/ButtonOK");
			Assert.Null(Object.FindObjectOfType<ScrollableDialog>());
		}

		internal static void OpenSettings()
		{
			GameRun.Tap("ButtonSettings");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is SettingsScreen);
		}

		// Back on the menu after a won mission (what Play.FinishMission records), as the player's level loader brings it.
		static RateMeDialog BackFromMission(string missionId)
		{
			Env.play.rules.gameState.LastPlayedMissionID = missionId;
			Env.staticData.LastMissionCompleted = true;
			Env.staticData.RateMeShowed = false;
			LevelLoader.LoadMenu();
			GameRun.RunFrames(3);
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);
			return Object.FindObjectOfType<RateMeDialog>();
		}

		[Fact]
		public void RateMeAsksAfterATriggeringMissionUntilRatedOrRefused()
		{
			GameRun.StartSavedPlayer();
			Assert.Null(BackFromMission("m_001"));
			RateMeDialog dialog = BackFromMission("m_005");
			Assert.NotNull(dialog);
			GameRun.Tap("RateMeDialog/ButtonRemind");
			Assert.Null(Object.FindObjectOfType<RateMeDialog>());
			Assert.False(Env.play.rules.gameState.RatedOrDenied);

			BackFromMission("m_005");
			GameRun.Tap("RateMeDialog/ButtonDontRemind");
			GameRun.RunFrames(5);
			Assert.True(Env.play.rules.gameState.RatedOrDenied);
			GameRun.Start();
			Assert.True(Env.play.rules.gameState.RatedOrDenied);
			Assert.Null(BackFromMission("m_005"));
		}

		[Fact]
		public void NotificationsAreScheduledWhenTheGameGoesAwayClearedOnReturnAndOffByTheSetting()
		{
			GameRun.StartSavedPlayer();
			// No screen of this build offers the choice (SettingsSelectors hides it): the service's own switch turns them on.
			Env.notifications.anyNotificationsEnabled = true;
			Env.play.rules.gameState.PlayerData.EnergyBars = 3;
			GameRun.RunFrames(2);
			int energyFull = Env.energy.SecondsBeforeRestoring + 900;
			float perSecond = Env.play.GetEquippedBaseDescriptor().tc_generation_per_hour / 3600f;
			int supplyFull = (int)((1 - Env.supplyCollector.supplyPercent) * Env.play.GetEquippedBaseDescriptor().supply_cap / perSecond);
			System.DateTime now = System.DateTime.UtcNow;

			Env.OnApplicationPause(true);
			Assert.Contains(ANotificationManager.scheduled, n => n.message == "LID_ENERGY_IS_FULL" && System.Math.Abs((n.fireTimeUtc - now).TotalSeconds - energyFull) < 5);
			Assert.Contains(ANotificationManager.scheduled, n => n.message == "LID_3C_SUPPLY_IS_FULL" && System.Math.Abs((n.fireTimeUtc - now).TotalSeconds - supplyFull) < 5);
			Assert.Contains(ANotificationManager.scheduled, n => n.message == "LID_STREETS_ARE_UNSAFE" && System.Math.Abs((n.fireTimeUtc - now).TotalDays - 3) < 0.01);
			Env.OnApplicationPause(false);
			Assert.Empty(ANotificationManager.scheduled);

			GameSettingsData settings = Env.play.rules.gameState.gameSettingsData;
			settings.NotificationsEnabled = false;
			Env.play.SetGameSettings(settings);
			Env.OnApplicationPause(true);
			Assert.Empty(ANotificationManager.scheduled);
			Env.OnApplicationPause(false);
		}

		static void PressBack()
		{
			PlayerLoop.PressKey(KeyCode.Escape);
			GameRun.RunFrames(3);
		}

		[Fact]
		public void BackKeyClosesTheTopDialogThenGoesBackAScreenThenOpensTheMapFromTheLanding()
		{
			GameRun.StartSavedPlayer();
			GameRun.CloseNewBattles();
			// The install gifts of the first landing, closed by the back key (BackKeyManager's "ButtonOK").
			Assert.NotNull(Object.FindObjectOfType<InstallRewardsDialog>());
			PressBack();
			Assert.Null(Object.FindObjectOfType<InstallRewardsDialog>());
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
			OpenSettings();
			GameRun.Tap("ButtonAbout");

			PressBack();
			Assert.Null(Object.FindObjectOfType<ScrollableDialog>());
			Assert.IsType<SettingsScreen>(ScreensManager.Instance.GetCurrentScreen());
			Assert.False(PlayerLoop.QuitRequested);

			PressBack();
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
			Assert.False(PlayerLoop.QuitRequested);

			// On the landing the back key presses the campaign tab (BackKeyManager's "6. ButtonCampaign").
			PressBack();
			Assert.IsType<PVECampaignScreen>(ScreensManager.Instance.GetCurrentScreen());
		}

		// Runs the action and gives the boot steps it logs (the loading log: "[Loading] Env.StartGameloadFlow"...).
		static string LoadingLog(System.Action action)
		{
			System.IO.TextWriter console = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			try
			{
				action();
			}
			finally
			{
				System.Console.SetOut(console);
			}
			return log.ToString();
		}

		static int Count(string log, string step)
		{
			return System.Text.RegularExpressions.Regex.Matches(log, System.Text.RegularExpressions.Regex.Escape("[Loading] " + step) + "\\b").Count;
		}

		[Fact]
		public void TheSyncErrorsRestartBringsTheGameBackToTheMenuWithOneStartFlow()
		{
			GameRun.StartSavedPlayer();
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;
			Env.ShowRestartDialog();
			NetworkErrorDialog dialog = Object.FindObjectOfType<NetworkErrorDialog>();

			string log = LoadingLog(() =>
			{
				GameRun.Tap("NetworkErrorDialog/OkButton");
				GameRun.RunUntil(() => Env.flags.Has(EnvFlags.GameStarted) && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
				GameRun.RunFrames(400);
			});

			Assert.Equal(1, Count(log, "Env.StartDCPUpdate"));
			Assert.Equal(1, Count(log, "Env.StartGameloadFlow"));
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
			Assert.Null(Object.FindObjectOfType<NetworkErrorDialog>());
			Assert.Equal(sc, Env.play.rules.gameState.Inventory.SoftCurrency);
		}

		[Fact]
		public void ASoftRestartWithoutConnectionTimesOutToARetryDialogAndTheRestartRecovers()
		{
			GameRun.StartSavedPlayer();
			Env.shouldSoftRestart = true;
			GameRun.RunFrames(6 * 30);
			Assert.Null(Object.FindObjectOfType<NetworkErrorDialog>());
			GameRun.RunFrames(2 * 30);

			NetworkErrorDialog dialog = Object.FindObjectOfType<NetworkErrorDialog>();
			Assert.Equal("NETWORK ERROR", dialog.Title.nonLocalizedText);
			Assert.NotNull(dialog.OnRetry);
			Assert.Null(dialog.OnRestart);
			Assert.False(Env.flags.Has(EnvFlags.GameStarted));
			GameRun.Tap("NetworkErrorDialog/ButtonRetry");
			Assert.Null(Object.FindObjectOfType<NetworkErrorDialog>());
			GameRun.RunFrames(8 * 30);
			Assert.Single(Object.FindObjectsOfType<NetworkErrorDialog>());

			Env.GlucnRestart();
			GameRun.RunUntil(() => Env.flags.Has(EnvFlags.GameStarted) && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.RunFrames(10 * 30);
			Assert.Empty(Object.FindObjectsOfType<NetworkErrorDialog>());
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
		}

		[Fact]
		public void DownloadedPacksLoadFromTheContentFolderAndAMissingOneAsksToRetry()
		{
			GameRun.StartSavedPlayer();
			string content = System.IO.Path.Combine(Application.persistentDataPath, "content");
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(content, "AssetBundles"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(content, "AssetBundles", "weapons_pack.version"), "weapons");
			PlayerPrefs.SetString("already_downloaded_packs", "weapons_pack;Heavy_Godhammer_pack;");
			System.Environment.SetEnvironmentVariable("CK3_STREAMING_ASSETS_PATH", content);
			try
			{
				Env.Restart();
				GameRun.RunUntil(() => Object.FindObjectOfType<StandardDialog>() != null);
				StandardDialog retry = Object.FindObjectOfType<StandardDialog>();
				Assert.Equal("Error during bundles loading", retry.Message.nonLocalizedText);
				Assert.Equal(DLC.AssetBundlePack.Status.UpToDate, Env.dlc.dlc.GetPackStatus("weapons_pack"));
				Assert.Equal(DLC.AssetBundlePack.Status.Unknown, Env.dlc.dlc.GetPackStatus("Heavy_Godhammer_pack"));
				Assert.Equal(Services.DLCFlow.State.Error, Env.dlc.mState);
				Assert.False(Env.flags.Has(EnvFlags.GameStarted));

				System.IO.File.WriteAllText(System.IO.Path.Combine(content, "AssetBundles", "Heavy_Godhammer_pack.version"), "godhammer");
				GameRun.Tap("StandardDialog/OkGroup/ButtonOK");
				GameRun.RunUntil(() => Env.flags.Has(EnvFlags.GameStarted));
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("CK3_STREAMING_ASSETS_PATH", null);
			}
			Assert.Equal(DLC.AssetBundlePack.Status.UpToDate, Env.dlc.dlc.GetPackStatus("Heavy_Godhammer_pack"));
			Assert.Equal(DLC.AssetBundlePack.Status.NotPresent, Env.dlc.dlc.GetPackStatus("Tesla_rifle_T1_pack"));
			Assert.Equal(DLC.AssetBundlePack.Status.UpToDate, Env.dlc.dlc.GetPackStatus("pack_chapter_01"));
		}

		[Fact]
		public void PackStatusesGoFromNotPresentToUpToDateOrUnknownAndUnknownOnesAreCheckedAgain()
		{
			GameRun.StartSavedPlayer();
			string content = System.IO.Path.Combine(Application.persistentDataPath, "content");
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(content, "AssetBundles"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(content, "AssetBundles", "b.version"), "b");
			DLC.DLCTestProvider provider = new DLC.DLCTestProvider();
			provider.AddPackData("a", "a.version", 10);
			provider.AddPackData("b", "b.version", 5);
			DLC.DLC dlc = new DLC.DLC();
			System.Collections.Generic.List<Zenmetor.AssetBundles.IndexInfo.Error> errors = new System.Collections.Generic.List<Zenmetor.AssetBundles.IndexInfo.Error>();
			dlc.OnError += errors.Add;
			int completed = 0;
			System.Environment.SetEnvironmentVariable("CK3_STREAMING_ASSETS_PATH", content);
			try
			{
				dlc.Init(provider, false);
				Assert.Equal(DLC.AssetBundlePack.Status.NotPresent, dlc.GetPackStatus("a"));
				Assert.Equal(DLC.AssetBundlePack.Status.UpToDate, dlc.GetPackStatus("not_a_pack"));

				dlc.AddPackToLoad("b");
				dlc.AddPackToLoad("not_a_pack");
				dlc.LoadFromCache(() => completed++);
				Assert.Equal(1, completed);
				Assert.Equal(DLC.AssetBundlePack.Status.UpToDate, dlc.GetPackStatus("b"));

				dlc.AddPackToLoad("a");
				dlc.Load(null);
				Assert.Equal(DLC.AssetBundlePack.Status.Unknown, dlc.GetPackStatus("a"));
				Assert.Equal(new[] { Zenmetor.AssetBundles.IndexInfo.Error.VersionNotFound }, errors);

				dlc.CheckStatusForUnknown(() => completed++);
				Assert.Equal(2, completed);
				Assert.Equal(DLC.AssetBundlePack.Status.NotPresent, dlc.GetPackStatus("a"));
				dlc.AddPackToLoad("a");
				dlc.Load(null);
				Assert.Equal(2, errors.Count);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("CK3_STREAMING_ASSETS_PATH", null);
			}
		}

		[Fact]
		public void WithoutConnectionAnOnlineActionShowsTheNetworkErrorAndCloseLeavesTheGameAsItWas()
		{
			GameRun.StartSavedPlayer();
			int tc = Env.play.rules.gameState.Inventory.ThirdCurrency;

			GameRun.Tap("ButtonSupply");
			NetworkErrorDialog dialog = Object.FindObjectOfType<NetworkErrorDialog>();
			Assert.Equal("NETWORK ERROR", dialog.Title.nonLocalizedText);
			Assert.Null(GameRun.Find("ButtonRetry"));
			Assert.Null(GameRun.Find("ButtonRestart"));
			GameRun.Tap("NetworkErrorDialog/OkButton");

			Assert.Null(Object.FindObjectOfType<NetworkErrorDialog>());
			Assert.Equal(tc, Env.play.rules.gameState.Inventory.ThirdCurrency);
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
		}
	}
}
