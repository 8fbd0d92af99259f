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
			SettingsSelectors selectors = OpenSettings().SettingsSelectors;

			selectors.OnMusicSelected(0);
			selectors.OnSoundSelected(0);
			selectors.OnSensitivitySelected(3);
			GameRun.RunFrames(5);

			Assert.Equal(0f, SoundManager.Instance.VolumeMusic);
			Assert.Equal(0f, SoundManager.Instance.VolumeSounds);
			GameRun.Start();
			GameSettingsData saved = Env.play.rules.gameState.gameSettingsData;
			Assert.False(saved.MusicEnabled);
			Assert.False(saved.SoundsEnabled);
			Assert.Equal(3, saved.SensivityLevel);
		}

		[Fact]
		public void AboutCustomerCareAndCreditsShowTheChannelsTextAndVersion()
		{
			GameRun.StartSavedPlayer();
			SettingsScreen screen = OpenSettings();
			System.Environment.SetEnvironmentVariable("CK3_CHANNEL", "kCT");
			try
			{
				screen.OnAboutTapped();
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("CK3_CHANNEL", null);
			}
			ScrollableDialog about = Object.FindObjectOfType<ScrollableDialog>();
			Assert.Equal("LID_ABOUT_TITLE", about.Title.nonLocalizedText);
			Assert.Equal("Contract Killer 3 (China Telecom)\nVersion 5.0.0", about.Message.nonLocalizedText);
			about.OnOKTapped();
			GameRun.RunFrames(2);

			screen.OnCustomerCareTapped();
			ScrollableDialog care = Object.FindObjectOfType<ScrollableDialog>();
			Assert.Equal("glucn_menu_help_context", care.Message.nonLocalizedText);
			care.OnOKTapped();
			GameRun.RunFrames(2);

			screen.OnCreditsTapped();
			Assert.Equal("LID_CREDITS_MESSAGE", Object.FindObjectOfType<ScrollableDialog>().Message.nonLocalizedText);
		}

		internal static SettingsScreen OpenSettings()
		{
			ScreensManager.Instance.SwitchTo<SettingsScreen>();
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is SettingsScreen);
			return (SettingsScreen)ScreensManager.Instance.GetCurrentScreen();
		}
	}
}
