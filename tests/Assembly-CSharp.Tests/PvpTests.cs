using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using NGUIControlsLibrary;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issue 8: PVP duels, battle log, mail, leaderboards, PVP and VIP events, social and nickname.
	public class PvpTests
	{
		// A saved player past the tutorial with a nickname; botsBeaten: the walled-garden bots are behind him.
		private static void StartPlayer(bool botsBeaten, Action<GameState> change)
		{
			GameRun.NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			state.nickname = "Hitman";
			state.nicknameChanged = true;
			state.installRewards510 = true;
			if (botsBeaten)
			{
				state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData("bot_01"));
				state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData("bot_02"));
			}
			if (change != null)
			{
				change(state);
			}
			GameRun.Save(state);
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		private static T OpenTab<T>(Func<BottomBoard, TabButton> tab) where T : BaseScreen
		{
			BottomBoard board = ScreensManager.Instance.BottomBoard;
			board.TabControl.SelectItem(tab(board), true);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is T);
			return (T)ScreensManager.Instance.GetCurrentScreen();
		}

		private static void Call(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		// Closes the shown network error dialogs (the blank event pages open some without a network), as a player taps Close.
		private static void CloseNetworkErrors()
		{
			for (NetworkErrorDialog d = UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>(); d != null; d = UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>())
			{
				d.OnCloseTapped();
				GameRun.RunFrames(1);
			}
		}

		private static bool NetworkErrorShown()
		{
			return UnityEngine.Object.FindObjectOfType<NetworkErrorDialog>() != null;
		}

		private static PVPMatchupScreen Matchup()
		{
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVPMatchupScreen);
			return (PVPMatchupScreen)ScreensManager.Instance.GetCurrentScreen();
		}

		// Job 1: the PVP tab's find (past the device's network check, which this build makes first: without a
		// network the tap ends in the network error) pays the price for the consecutive find and shows the opponent.
		[Fact]
		public void FindOpponentPaysByConsecutiveFindsAndShowsBothSidesPower()
		{
			StartPlayer(true, null);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>(b => b.PVPButton);
			CloseNetworkErrors();
			landing.CommonPanel.OnFindMatch();
			Assert.True(NetworkErrorShown());
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);

			Call(landing.CommonPanel, "OnMaintenanceUpdated");
			PVPMatchupScreen matchup = Matchup();
			Assert.Equal(1, Env.play.rules.gameState.consecutivePvpFinds);
			Assert.Equal(1000, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal("trololosha", matchup.EnemyName.nonLocalizedText);
			Assert.Equal("20", matchup.EnemyAttackPower.nonLocalizedText);
			Assert.Equal("10", matchup.PlayerAttackPower.nonLocalizedText);
			Assert.Equal("60", matchup.RewardValue.nonLocalizedText);

			matchup.OnFindNext();
			GameRun.RunFrames(40);
			Assert.Equal(2, Env.play.rules.gameState.consecutivePvpFinds);
			GameRun.Start();
			Assert.Equal(1000 - 50, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(2, Env.play.rules.gameState.consecutivePvpFinds);
			Assert.Equal(50, Env.play.rules.GetPvpFindPrice());
		}

		// The find price: the level's list by consecutive finds, the last price after the list; the tutorial's free
		// PVP step is skipped without a network, so it costs the same there.
		[Fact]
		public void FindPriceFollowsConsecutiveFinds()
		{
			StartPlayer(true, s => s.PlayerData.Experience = 150);
			PlayRules rules = Env.play.rules;
			Assert.Equal(50, rules.GetPvpFindPrice());
			rules.gameState.consecutivePvpFinds = 1;
			Assert.Equal(100, rules.GetPvpFindPrice());
			rules.gameState.consecutivePvpFinds = 5;
			Assert.Equal(100, rules.GetPvpFindPrice());
			Assert.Equal(CountableItem.Type.sc, rules.GetPvpFindCurrency());
			rules.gameState.TutorialData.SetCurrentStep(TutorialData.Step.PVP);
			Assert.Equal(100, rules.GetPvpFindPrice());
			rules.ProcessFindingOpponent();
			Assert.Equal(6, rules.gameState.consecutivePvpFinds);
		}

		// A player whose equipped weapons fit neither range sees power 0 (the screen opens); Attack checks the network first.
		[Fact]
		public void MatchupWithoutAFittingWeaponShowsPowerZero()
		{
			StartPlayer(true, s => s.Inventory.UnequipWeapon("w_assault_01"));
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>(b => b.PVPButton);
			Call(landing.CommonPanel, "OnMaintenanceUpdated");
			PVPMatchupScreen matchup = Matchup();
			Assert.Equal("0", matchup.PlayerAttackPower.nonLocalizedText);
			CloseNetworkErrors();
			matchup.OnAttack();
			Assert.True(NetworkErrorShown());
			Assert.Equal(5, Env.play.rules.gameState.PlayerData.EnergyBars);
		}
	}
}
