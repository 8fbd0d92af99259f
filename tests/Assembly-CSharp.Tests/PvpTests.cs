using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using NGUIControlsLibrary;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.JSON;
using Zenmetor.Localization;
using zenmetor.Gluon;

namespace AssemblyCSharp.Tests
{
	// Issue 8: PVP duels, battle log, mail, leaderboards, PVP and VIP events, social and nickname.
	public class PvpTests
	{
		// A saved player past the tutorial with a nickname, on the landing screen; botsBeaten: the walled-garden bots are behind him.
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
			CloseNewBattleLog();
		}

		// The new-battles dialog the start may open over the landing screen (unread defenses in the offline mail), closed.
		private static void CloseNewBattleLog()
		{
			GameRun.RunFrames(30);
			foreach (NewBattleLogDialog d in UnityEngine.Object.FindObjectsOfType<NewBattleLogDialog>())
			{
				d.Destroy();
			}
			GameRun.RunFrames(2);
		}

		// A bottom-board tab tapped (what TabControl.OnButtonTapped does; the blank tab buttons are not under the control).
		private static T OpenTab<T>(Func<BottomBoard, TabButton> tab) where T : BaseScreen
		{
			BottomBoard board = ScreensManager.Instance.BottomBoard;
			board.TabControl.SelectItem(tab(board), true);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is T);
			return (T)ScreensManager.Instance.GetCurrentScreen();
		}

		// A screen's own handler that a tap reaches after a check this build makes first (the device's network).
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
			Assert.True(landing.CommonPanel.WithoutPrice.activeSelf);
			Assert.Equal("Hitman", landing.CommonPanel.Name.nonLocalizedText);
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
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			landing = OpenTab<PVPLandingScreen>(b => b.PVPButton);
			Assert.True(landing.CommonPanel.WithPrice.activeSelf);
			Assert.Equal((50).ToString("n0"), landing.CommonPanel.Price.nonLocalizedText);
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

		private static PVPMatchupScreen FindOpponent(bool botsBeaten, Action<GameState> change)
		{
			StartPlayer(botsBeaten, change);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>(b => b.PVPButton);
			Call(landing.CommonPanel, "OnMaintenanceUpdated");
			PVPMatchupScreen matchup = Matchup();
			CloseNetworkErrors();
			return matchup;
		}

		// Job 2: the duel starts (one energy), its level needs the network this build checks for (back to the PVP
		// screen without one), and the finish the mission flow sends counts offline as a loss: the server's loss
		// reward (XP, stolen TC), no victory points, the ResultDialog; all saved.
		[Fact]
		public void DuelStartsWithEnergyAndFinishesOfflineAsALossWithTheResultDialog()
		{
			PVPMatchupScreen matchup = FindOpponent(true, null);
			int tc = Env.play.rules.gameState.Inventory.ThirdCurrency;
			bool started = false;
			Env.play.StartDuel(null, () => started = true);
			GameRun.RunUntil(() => started);
			Assert.Equal(4, Env.play.rules.gameState.PlayerData.EnergyBars);
			Assert.Equal("42", Env.play.rules.gameState.ActiveDuelData.opponentId);

			Call(matchup, "GoToPvPOpponent");
			Assert.True(PrototypeGame.Mission.IsPVP);
			Assert.True(NetworkErrorShown());
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVPLandingScreen);

			Env.play.FinishDuel(new MissionResult { win = true });
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResultDialog>() != null);
			ResultDialog result = UnityEngine.Object.FindObjectOfType<ResultDialog>();
			Assert.Equal("trololosha", result.Name.nonLocalizedText);
			Assert.False(result.ResultWin.activeSelf);
			Assert.Null(Env.play.rules.gameState.ActiveDuelData);
			Assert.Equal("42", Env.play.rules.gameState.BragData.opponentId);
			result.OnNextTapped();
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResultDialog>() == null);

			GameRun.Start();
			GameState saved = Env.play.rules.gameState;
			Assert.Equal(4, saved.PlayerData.EnergyBars);
			Assert.Equal(0, saved.pvpWinPoints);
			Assert.Equal(1, saved.PlayerData.Experience);
			Assert.Equal(tc + 2, saved.Inventory.ThirdCurrency);
		}

		// The duel's rules: a win adds vp_win and records the revenged mail; the stolen vault and supply TC and the XP
		// are added up to the vault cap; during a PVP event the score (AP) grows and a milestone crossed gives its reward.
		[Fact]
		public void DuelRewardAddsVictoryPointsStolenCurrencyAndEventScore()
		{
			StartPlayer(true, s => s.AP = 95);
			PlayRules rules = Env.play.rules;
			rules.gameState.PlayerData.CurrentEventName = "test_event01";
			int sc = rules.gameState.Inventory.SoftCurrency;
			int tc = rules.gameState.Inventory.ThirdCurrency;
			rules.StoreDuelData(new DuelData { opponentId = "7", revengeMailId = "mail_7" });
			rules.FinishDuel(new RewardData { Win = true, Experience = 40, ThirdCurrencyVault = 30, ThirdCurrencySupply = 12, AP = 10 }, false, DateTime.UtcNow);

			Assert.Equal(10, rules.gameState.pvpWinPoints);
			Assert.Equal("mail_7", rules.gameState.RevengedMails[0].Id);
			Assert.Equal(tc + 42, rules.gameState.Inventory.ThirdCurrency);
			Assert.Equal(40, rules.gameState.PlayerData.Experience);
			Assert.Equal(105, rules.gameState.AP);
			Assert.Equal(1, rules.gameState.consecutiveWins);
			Assert.Equal(sc + 300, rules.gameState.Inventory.SoftCurrency);
			Assert.Null(rules.gameState.ActiveDuelData);

			rules.StoreDuelData(new DuelData { opponentId = "8" });
			rules.FinishDuel(new RewardData { Win = false, AP = 1, ThirdCurrencyVault = 5000 }, false, DateTime.UtcNow);
			Assert.Equal(1000, rules.gameState.Inventory.ThirdCurrency);
			Assert.Equal(10, rules.gameState.pvpWinPoints);
			Assert.Equal(0, rules.gameState.consecutiveWins);
			Assert.Equal(106, rules.gameState.AP);
			Assert.Single(rules.gameState.RevengedMails);
		}

		// Job 3: before the bots are beaten the find gives the current walled-garden bot (its power and win reward on
		// the matchup); its mission costs one energy; offline the finish counts as a loss: the bot's loss reward.
		[Fact]
		public void WalledGardenBotIsFoundAndItsMissionCostsOneEnergy()
		{
			PVPMatchupScreen matchup = FindOpponent(false, null);
			PVPWalledGardenBotRef bot = Env.play.reference.Get<PVPWalledGardenBotRef>("bot_01");
			Assert.Same(bot, Env.play.rules.GetCurrentWalledGardenBot());
			Assert.Equal("150", matchup.EnemyAttackPower.nonLocalizedText);
			Assert.Equal("150", matchup.RewardValue.nonLocalizedText);
			Assert.Contains(matchup.EnemyName.nonLocalizedText, bot.names);
			Assert.Equal(1, Env.play.rules.gameState.consecutivePvpFinds);

			Call(matchup, "GoToPvPBot");
			Assert.True(PrototypeGame.Mission.IsWalledGarden);
			Env.play.StartMission(bot.id);
			Assert.Equal(4, Env.play.rules.gameState.PlayerData.EnergyBars);
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);

			Env.play.FinishMission(new MissionResult { win = true });
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResultDialog>() != null);
			GameRun.Start();
			GameState saved = Env.play.rules.gameState;
			Assert.Equal(4, saved.PlayerData.EnergyBars);
			Assert.Equal(10, saved.PlayerData.Experience);
			Assert.Equal(1000 + 20, saved.Inventory.SoftCurrency);
		}

		private static List<MailMessage> Mail()
		{
			return Env.mailDispatcher.LastReceivedMailMessages.ToList();
		}

		// Job 5: the mail polled at the start (the offline mail service's battle reports) marks the social tab with the
		// unread defenses and opens the new-battles dialog; the battle log lists them and marks them read, which the
		// offline server answers, so the next poll leaves the tab unmarked.
		[Fact]
		public void MailIsPolledListedAndMarkedRead()
		{
			StartPlayer(true, null);
			GameRun.RunUntil(() => Env.mailDispatcher.LastReceivedMailMessages != null);
			GameRun.RunFrames(2);
			BottomBoard board = ScreensManager.Instance.BottomBoard;
			int unreadDefenses = Mail().Count(m => !m.isRead && m.subject == "Defense");
			Assert.Equal(unreadDefenses > 0, board.SocialBadge.activeSelf);
			Assert.Equal(unreadDefenses.ToString(), board.SocialBadgeLabel.nonLocalizedText);
			Assert.True(unreadDefenses == 0 || Env.staticData.NewAttackBattleLogShowed);

			SocialScreen social = OpenTab<SocialScreen>(b => b.SocialButton);
			social.OnBattleLogSelected();
			GameRun.RunUntil(() => social.UIGrid.transform.childCount == Mail().Count(m => m.subject == "Attack" || m.subject == "Defense"));
			Assert.Equal(Mail().Count(m => m.subject == "Defense"), social.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true).Length);
			GameRun.RunFrames(5);
			Assert.All(Mail(), m => Assert.True(m.isRead));

			Env.mailDispatcher.Poll();
			GameRun.RunFrames(30);
			Assert.False(board.SocialBadge.activeSelf);
			Assert.Equal("0", board.SocialBadgeLabel.nonLocalizedText);
		}

		// The debug mail of the landing screen: a defense and the matching attack report, whose win goes with its loot.
		[Fact]
		public void TestMailGivesADefenseAndAnAttackWhoseWinMatchesTheLoot()
		{
			StartPlayer(true, null);
			GameRun.RunUntil(() => Env.mailDispatcher.LastReceivedMailMessages != null);
			((LandingScreen)ScreensManager.Instance.GetCurrentScreen()).OnTestReceiveMail();
			Env.mailDispatcher.Poll();
			GameRun.RunFrames(30);
			MailMessage defense = Mail()[Mail().Count - 2];
			MailMessage attack = Mail()[Mail().Count - 1];
			DefenseBody defenseBody = JSONCodec.Decode<DefenseBody>(defense.body);
			RewardData attackData = JSONCodec.Decode<AttackBody>(attack.body).data;
			Assert.Equal("trololosha", attack.fromPlayerInfo.nickName);
			Assert.Equal(!defenseBody.hadWin, attackData.Win);
			Assert.Equal(attackData.Win, attackData.ThirdCurrencyVault > 0);
			Assert.Equal(attackData.Win ? 10 : 1, attackData.Experience);
			Assert.Equal(attackData.Win ? 1 : 0, Env.play.rules.gameState.PlayerData.Wins);
			Assert.Equal(attackData.Win ? 0 : 1, Env.play.rules.gameState.PlayerData.Loses);
		}

		// Job 4: an unread defense opens the new-battles dialog once; in the battle log a lost, not yet revenged defense
		// offers revenge: the attacker is found free of charge and the duel starts against him (one energy) as a
		// revenge of that mail; its level needs the network.
		[Fact]
		public void BattleLogRevengeStartsADuelAgainstTheAttacker()
		{
			StartPlayer(true, null);
			GameRun.RunUntil(() => Env.mailDispatcher.LastReceivedMailMessages != null);
			GameRun.RunFrames(2);
			MailMessage lost = Mail().First(m => m.subject == "Defense" && !JSONCodec.Decode<DefenseBody>(m.body).hadWin);
			lost.isRead = false;
			Env.staticData.NewAttackBattleLogShowed = false;
			ScreensManager.Instance.BottomBoard.RefreshSocialBadge();
			NewBattleLogDialog dialog = UnityEngine.Object.FindObjectOfType<NewBattleLogDialog>();
			Assert.Equal(Mail().Count(m => m.subject == "Defense" && !m.isRead), dialog.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true).Length);
			Assert.True(Env.staticData.NewAttackBattleLogShowed);

			SocialScreen social = OpenTab<SocialScreen>(b => b.SocialButton);
			social.OnBattleLogSelected();
			GameRun.RunUntil(() => social.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true).Any(p => p.Message == lost));
			DefenseLogPlate plate = social.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true).First(p => p.Message == lost);
			Assert.True(plate.RevengeButton.activeSelf);
			Assert.False(plate.WinGroup.activeSelf);
			Assert.Equal(lost.fromPlayerInfo.nickName, plate.Name.nonLocalizedText);
			Assert.False(social.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true).First(p => p.DefenseWon).RevengeButton.activeSelf);
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;
			CloseNetworkErrors();

			plate.OnRevengeTapped();
			GameRun.RunUntil(() => NetworkErrorShown());
			Assert.True(PrototypeGame.Mission.IsPVP);
			Assert.Equal(lost.id, Env.play.rules.gameState.ActiveDuelData.revengeMailId);
			Assert.Equal(lost.fromPlayerInfo.playerId, Env.play.rules.gameState.ActiveDuelData.opponentId);
			GameRun.Start();
			Assert.Equal(4, Env.play.rules.gameState.PlayerData.EnergyBars);
			Assert.Equal(sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);
		}

		private static StandardDialog EnterNickname(NicknameDialog dialog, string name)
		{
			dialog.InputControl.value = name;
			dialog.OnNameEntered();
			GameRun.RunFrames(40);
			return UnityEngine.Object.FindObjectOfType<StandardDialog>();
		}

		// Job 8: the landing screen's nickname button opens the dialog; an invalid name shows its error and is not
		// sent, a valid one is kept by the offline server and saved.
		[Fact]
		public void NicknameDialogKeepsAValidNameAndRefusesAnInvalidOne()
		{
			StartPlayer(true, s => s.nicknameChanged = false);
			((LandingScreen)ScreensManager.Instance.GetCurrentScreen()).OnChangeNickname();
			NicknameDialog dialog = UnityEngine.Object.FindObjectOfType<NicknameDialog>();

			Assert.Equal("LID_NICKNAME_INCORRECT_CHARACTERS", EnterNickname(dialog, "Bad name!").Message.nonLocalizedText);
			UnityEngine.Object.FindObjectOfType<StandardDialog>().OnOKTapped();
			Assert.Equal("LID_NICKNAME_TOO_LONG", EnterNickname(dialog, "Abcdefghijklmno").Message.nonLocalizedText);
			UnityEngine.Object.FindObjectOfType<StandardDialog>().OnOKTapped();
			Assert.Equal("LID_NICKNAME_EMPTY", EnterNickname(dialog, "").Message.nonLocalizedText);
			UnityEngine.Object.FindObjectOfType<StandardDialog>().OnOKTapped();
			GameRun.RunFrames(2);
			Assert.Equal("Hitman", Env.play.rules.gameState.nickname);

			Assert.Null(EnterNickname(dialog, "Agent47"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<NicknameDialog>());
			GameRun.Start();
			Assert.Equal("Agent47", Env.play.rules.gameState.nickname);
			Assert.True(Env.play.rules.gameState.nicknameChanged);
		}

		private static void InVIPEvent(GameState state)
		{
			state.Inventory.ZalvodorHardCurrency = 200;
			state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData("m_003"));
			state.WatchdogItems.Add(new WatchdogItem { Id = "vip_event_01", ExpirationTime = DateTime.UtcNow.AddDays(30) });
		}

		// Job 7: during the VIP event, hard currency spent past a goal queues its reward; after the currency change the
		// offline server verifies it, the reward is given and its dialog shown; saved.
		[Fact]
		public void HardCurrencySpentPastAVIPGoalGivesItsReward()
		{
			StartPlayer(true, InVIPEvent);
			StoreItemRef tesla = Env.play.reference.Get<StoreItemRef>("si_w_tesla_01");
			Env.play.BuyWeapon(tesla, CountableItem.Type.hc, 80, false);
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<VIPEventRewardDialog>() != null);
			Assert.Empty(Env.play.rules.gameState.PlayerData.PendingVIPEventRewards);

			GameRun.Start();
			GameState saved = Env.play.rules.gameState;
			Assert.Equal(200 - 80 + 5, saved.Inventory.HardCurrency);
			Assert.Equal(80, saved.PlayerData.CurrentVIPEventHCSpent);
			Assert.Empty(saved.PlayerData.PendingVIPEventRewards);
			Assert.Equal(120, Env.play.GetHCToVIPReward());
		}

		// The goals: spending queues each goal crossed (none again for one already passed); nothing counts without an event.
		[Fact]
		public void VIPGoalsAreQueuedWhenCrossed()
		{
			StartPlayer(true, InVIPEvent);
			PlayRules rules = Env.play.rules;
			PlayRulesVIPEvent.UpdateVIPEventState(rules, 49);
			Assert.Empty(rules.gameState.PlayerData.PendingVIPEventRewards);
			PlayRulesVIPEvent.UpdateVIPEventState(rules, 200);
			Assert.Equal(new[] { "vip_rw_1", "vip_rw_2" }, rules.gameState.PlayerData.PendingVIPEventRewards);
			PlayRulesVIPEvent.UpdateVIPEventState(rules, 10);
			Assert.Equal(2, rules.gameState.PlayerData.PendingVIPEventRewards.Count);
			Assert.True(PlayRulesVIPEvent.CheckAndGiveReward(rules, "vip_rw_2"));
			Assert.False(PlayRulesVIPEvent.CheckAndGiveReward(rules, "vip_rw_2"));
			Assert.True(rules.gameState.Inventory.HasArmor("armor_heavy"));

			rules.RemoveWatchdogItems("vip_event_01");
			PlayRulesVIPEvent.UpdateVIPEventState(rules, 500);
			Assert.Equal(259, rules.gameState.PlayerData.CurrentVIPEventHCSpent);
			GameRun.RunFrames(5);
		}

		// Job 6: the leaderboards come from the Gluon server, unreachable here: the social leaderboards page shows its
		// error plate and no entries; the PVP event panel stays off without a network.
		[Fact]
		public void LeaderboardsShowTheirErrorAndTheEventPanelIsOffWithoutNetwork()
		{
			StartPlayer(true, null);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>(b => b.PVPButton);
			Assert.False(landing.EventPanel.gameObject.activeSelf);

			SocialScreen social = OpenTab<SocialScreen>(b => b.SocialButton);
			CloseNetworkErrors();
			social.OnLeaderboardsSelected();
			GameRun.RunFrames(10);
			Assert.True(NetworkErrorShown());
			Assert.True(social.Leaderboards.errorPlate.activeSelf);
			Assert.False(social.Leaderboards.loadingPlate.activeSelf);
			Assert.Empty(social.UIGrid.GetComponentsInChildren<LeaderboardPlate>(true));
		}

		// The event's end mail (as the mail events hand it to Play): marked read by the offline server, the place reward
		// for the rank is given, the score starts again, the reward dialog shows the rank; saved.
		[Fact]
		public void PVPEventFinishedGivesThePlaceRewardForTheRank()
		{
			StartPlayer(true, s => { s.AP = 250; s.consecutiveWins = 3; });
			int hc = Env.play.rules.gameState.Inventory.HardCurrency;
			Env.play.PVPEventFinished(new PVPEventFinishedBody { leaderboard = "test_event01", leaderboardRank = 5 }, "mail_event");
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<PVPEventRewardDialog>() != null);
			PVPEventRewardDialog dialog = UnityEngine.Object.FindObjectOfType<PVPEventRewardDialog>();
			Assert.Equal(string.Format(Strings.GetString("LID_EARNED_RANK_DIGIT"), 5), dialog.Message.nonLocalizedText);
			dialog.OnClaimTapped();
			GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<PVPEventRewardDialog>() == null);

			GameRun.Start();
			Assert.Equal(hc + 50, Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.Equal(0, Env.play.rules.gameState.AP);
			Assert.Equal(0, Env.play.rules.gameState.consecutiveWins);
		}

		// Place rewards by rank (first place, a range's ends, past the last range) and milestones by score crossed.
		[Fact]
		public void EventRewardsFollowRankAndScore()
		{
			StartPlayer(true, null);
			PlayRules rules = Env.play.rules;
			Assert.Equal("pvp_rw_place_1", rules.GetRewardForPlace("test_event01", 1).id);
			Assert.Equal("pvp_rw_place_2_10", rules.GetRewardForPlace("test_event01", 2).id);
			Assert.Equal("pvp_rw_place_2_10", rules.GetRewardForPlace("test_event01", 10).id);
			Assert.Equal("pvp_rw_place_11_100", rules.GetRewardForPlace("test_event01", 11).id);
			Assert.Null(rules.GetRewardForPlace("test_event01", 101));
			int sc = rules.gameState.Inventory.SoftCurrency;
			Assert.Null(rules.PVPEventFinished(101, "test_event01", DateTime.UtcNow));
			Assert.Equal(sc, rules.gameState.Inventory.SoftCurrency);

			rules.gameState.PlayerData.CurrentEventName = "test_event01";
			Assert.Equal(new[] { "pvp_rw_score_100", "pvp_rw_score_400" }, rules.GetCurrentEventScoreReward(99, 400).Select(r => r.id));
			Assert.Empty(rules.GetCurrentEventScoreReward(100, 399));
			rules.gameState.PlayerData.CurrentEventName = string.Empty;
			Assert.Empty(rules.GetCurrentEventScoreReward(0, 1000));
		}

		private static MailMessage Message(string id, object body, bool read)
		{
			return new MailMessage { id = id, subject = "Notify", body = JSONCodec.Encode(body, true), isRead = read, createDate = DateTime.UtcNow };
		}

		// Rewards from mail (the partner currency and video-offer mail, which no file of the tree hands on yet): the
		// unread ones pay out once, their dialogs show, the offline server marks them read and saves.
		[Fact]
		public void MailRewardsPayTheUnreadMessagesOnce()
		{
			StartPlayer(true, null);
			int hc = Env.play.rules.gameState.Inventory.HardCurrency;
			Env.play.AddPartnerCurrencyFrom(new[]
			{
				Message("hc_1", new CurrencyNotifyBody { gainHc = 30 }, false),
				Message("hc_2", new CurrencyNotifyBody { gainHc = 7 }, true),
			});
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<HardCurrencyDialog>());
			int energy = Env.play.rules.gameState.Inventory.GetCountableItemCount("one_energy_recharger");
			Env.play.AddRewardFrom(new[] { Message("cva_1", new CVAOfferNotifyBody { offersIds = new List<string> { "cva_energy" } }, false) });
			GameRun.RunFrames(5);

			GameRun.Start();
			Assert.Equal(hc + 30, Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.Equal(energy + 1, Env.play.rules.gameState.Inventory.GetCountableItemCount("one_energy_recharger"));
		}

		// Job 8: the social screen's pages switch with its tabs; the Facebook sign-in flow (no caller in the tree)
		// against the sign-in stand-in answers not signed in, for both sign-in and registering, and signs out.
		[Fact]
		public void SocialPagesSwitchAndFacebookSignInAnswersNotSignedIn()
		{
			StartPlayer(true, null);
			SocialScreen social = OpenTab<SocialScreen>(b => b.SocialButton);
			social.OnGCSelected();
			Assert.True(social.GCPage.gameObject.activeSelf);
			Assert.False(social.BattleLog.gameObject.activeSelf);
			social.OnBattleLogSelected();
			Assert.True(social.BattleLog.gameObject.activeSelf);
			Assert.False(social.GCPage.gameObject.activeSelf);
			Assert.Equal("BattleLogSocial", social.GetScreenName());
			social.OnGCTapped();

			LoginFacebookFlow flow = new LoginFacebookFlow();
			List<bool> answers = new List<bool>();
			flow.LoginFacebookPlayer(ok => answers.Add(ok));
			flow.RegisterFacebookPlayer(ok => answers.Add(ok));
			Assert.Equal(new[] { false, false }, answers);
			Assert.Null(flow.GetFacebookName());
			Assert.True(flow.FacebookLogout());
		}
	}
}
