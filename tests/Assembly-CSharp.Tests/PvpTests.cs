using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.JSON;
using Zenmetor.Localization;
using zenmetor.Gluon;

namespace AssemblyCSharp.Tests
{
	// Issue 8/17: PVP duels, battle log, mail, leaderboards, PVP and VIP events, social and nickname, played by taps.
	public class PvpTests
	{
		// A saved player past the tutorial with a nickname, on the landing screen, the offline mail polled and the
		// new-battles dialog it may open (unread defenses) closed by its button; botsBeaten: the walled-garden bots are behind him.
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
			Restart();
		}

		// The game started again on the same save, to the landing screen, the start's mail poll answered.
		private static void Restart()
		{
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.RunUntil(() => Env.mail.IsReadyToGetMail());
			GameRun.RunFrames(2);
			if (Shown<NewBattleLogDialog>())
			{
				GameRun.Tap("NewBattleLogDialog/Button");
			}
		}

		private static bool Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>() != null;
		}

		private static T TheShown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		// The text of the shown label at the end of this path.
		private static string Label(string path)
		{
			return GameRun.Find(path).GetComponent<Zenmetor.LabelLocalization>().nonLocalizedText;
		}

		// A bottom-board tab tapped.
		private static T OpenTab<T>(string tab) where T : BaseScreen
		{
			GameRun.Tap(tab);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is T);
			return (T)ScreensManager.Instance.GetCurrentScreen();
		}

		// A screen's own handler that a tap reaches after a check this build makes first (the device's network).
		private static void Call(object target, string method)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
		}

		// The shown network error dialogs closed by their close button (OkButton, what the Close type shows).
		private static void CloseNetworkErrors()
		{
			while (Shown<NetworkErrorDialog>())
			{
				GameRun.Tap("NetworkErrorDialog/OkButton");
			}
		}

		private static PVPMatchupScreen Matchup()
		{
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVPMatchupScreen);
			return (PVPMatchupScreen)ScreensManager.Instance.GetCurrentScreen();
		}

		// The PVP tab's find, past the device's network check (which refuses it here): the offline server finds the opponent.
		private static PVPMatchupScreen FindOpponent(bool botsBeaten, Action<GameState> change)
		{
			StartPlayer(botsBeaten, change);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>("4. ButtonPVP");
			Call(landing.CommonPanel, "OnMaintenanceUpdated");
			PVPMatchupScreen matchup = Matchup();
			CloseNetworkErrors();
			GameRun.RunFrames(2);
			return matchup;
		}

		// Job 1: the PVP tab's find ends, without a network, in the game's network error, which closes by its Close tap;
		// nothing is paid. Past the network check the find pays the price for the consecutive find and shows both sides'
		// power, find next pays the next price, and after a restart the PVP tab shows that price.
		[Fact]
		public void FindEndsInTheNetworkErrorAndPastItPaysByConsecutiveFinds()
		{
			StartPlayer(true, null);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>("4. ButtonPVP");
			Assert.True(landing.CommonPanel.WithoutPrice.activeSelf);
			Assert.Equal("Hitman", landing.CommonPanel.Name.nonLocalizedText);
			GameRun.Tap("PVPPanel/ButtonFind");
			Assert.True(Shown<NetworkErrorDialog>());
			GameRun.Tap("NetworkErrorDialog/OkButton");
			Assert.False(Shown<NetworkErrorDialog>());
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);

			Call(landing.CommonPanel, "OnMaintenanceUpdated");
			PVPMatchupScreen matchup = Matchup();
			Assert.Equal(1, Env.play.rules.gameState.consecutivePvpFinds);
			Assert.Equal(1000, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal("trololosha", matchup.EnemyName.nonLocalizedText);
			Assert.Equal("20", matchup.EnemyAttackPower.nonLocalizedText);
			Assert.Equal("10", matchup.PlayerAttackPower.nonLocalizedText);
			Assert.Equal("60", matchup.RewardValue.nonLocalizedText);

			GameRun.RunFrames(2);
			GameRun.Tap("PVPMatchupScreen/ButtonFindNext");
			GameRun.RunFrames(40);
			Assert.Equal(2, Env.play.rules.gameState.consecutivePvpFinds);
			Restart();
			Assert.Equal(1000 - 50, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(2, Env.play.rules.gameState.consecutivePvpFinds);
			landing = OpenTab<PVPLandingScreen>("4. ButtonPVP");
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
			PVPMatchupScreen matchup = FindOpponent(true, s => s.Inventory.UnequipWeapon("w_assault_01"));
			Assert.Equal("0", matchup.PlayerAttackPower.nonLocalizedText);
			GameRun.Tap("PVPMatchupScreen/ButtonAttack");
			Assert.True(Shown<NetworkErrorDialog>());
			Assert.Equal(5, Env.play.rules.gameState.PlayerData.EnergyBars);
		}

		// Find next without the money for it, its conversion to HC declined, finds nothing; the network's auto resolver, off
		// while finding, is on again.
		[Fact]
		public void FindNextWithoutTheMoneyTurnsTheAutoResolverBackOn()
		{
			FindOpponent(true, s => s.Inventory.ZalvodorSoftCurrency = 0);
			Assert.True(Env.netflow.status.Has(Services.Netflow.Status.AutoResolverException));
			GameRun.Tap("PVPMatchupScreen/ButtonFindNext");
			GameRun.Tap("CurrencyConversionDialog/CloseButton");
			Assert.Equal(1, Env.play.rules.gameState.consecutivePvpFinds);
			Assert.True(Env.netflow.status.Has(Services.Netflow.Status.AutoResolverException));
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
			Assert.True(Shown<NetworkErrorDialog>());
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVPLandingScreen);

			Env.play.FinishDuel(new MissionResult { win = true });
			GameRun.RunUntil(() => Shown<ResultDialog>());
			ResultDialog result = TheShown<ResultDialog>();
			Assert.Equal("trololosha", result.Name.nonLocalizedText);
			Assert.False(result.ResultWin.activeSelf);
			Assert.Null(Env.play.rules.gameState.ActiveDuelData);
			Assert.Equal("42", Env.play.rules.gameState.BragData.opponentId);
			GameRun.Tap("ResultDialog/LeaveButton");
			GameRun.RunUntil(() => !Shown<ResultDialog>());

			Restart();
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
			Assert.Null(GameRun.Find("PVPMatchupScreen/ButtonFindNext"));

			Call(matchup, "GoToPvPBot");
			Assert.True(PrototypeGame.Mission.IsWalledGarden);
			Env.play.StartMission(bot.id);
			Assert.Equal(4, Env.play.rules.gameState.PlayerData.EnergyBars);
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);

			Env.play.FinishMission(new MissionResult { win = true });
			GameRun.RunUntil(() => Shown<ResultDialog>());
			Restart();
			GameState saved = Env.play.rules.gameState;
			Assert.Equal(4, saved.PlayerData.EnergyBars);
			Assert.Equal(10, saved.PlayerData.Experience);
			Assert.Equal(1000 + 20, saved.Inventory.SoftCurrency);
		}

		// The mail polled again, as the game does when it syncs, once the service is ready for it.
		private static void PollMail()
		{
			GameRun.RunUntil(() => Env.mail.IsReadyToGetMail());
			bool received = false;
			EventHandler<Services.MailReceivedEventArgs> done = (sender, e) => received = true;
			Env.mailDispatcher.MailReceived += done;
			Env.mailDispatcher.Poll();
			GameRun.RunUntil(() => received);
			Env.mailDispatcher.MailReceived -= done;
		}

		// The offline mail service's messages (the mail the dispatcher polled is the service's own list).
		private static List<MailMessage> Mail()
		{
			return Env.mailDispatcher.LastReceivedMailMessages.ToList();
		}

		private static DefenseLogPlate[] Plates(SocialScreen social)
		{
			return social.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true);
		}

		// Job 5: the offline mail service's battle reports mark the social tab with the unread defenses; the unread count
		// is the service's (a new report notified counts). The social tab opens on the battle log (after the network error
		// this build shows, closed by tap): the attacks and defenses with the time since each (a won attack with its loot,
		// vault and supply), the page of the pages (the next by its button); they are marked read, so the count ends at 0
		// (never below) and the tab's mark goes.
		[Fact]
		public void SocialTabReadsTheBattleLogAndTheUnreadCountEndsAtZero()
		{
			StartPlayer(true, null);
			Services.MailOffline.TestReceiveMessage();
			PollMail();
			Assert.Equal(Mail().Count(m => !m.isRead), Env.mail.UnreadMailCount);
			long lowest = Env.mail.UnreadMailCount;
			Action changed = () => lowest = Math.Min(lowest, Env.mail.UnreadMailCount);
			Env.mail.OnUnreadMailCountChanged += changed;
			int unreadDefenses = Mail().Count(m => !m.isRead && m.subject == "Defense");
			Assert.Equal(unreadDefenses > 0, GameRun.Find("3. ButtonSocial/Badge") != null);
			if (unreadDefenses > 0)
			{
				Assert.Equal(unreadDefenses.ToString(), Label("Badge/Count"));
			}

			SocialScreen social = OpenTab<SocialScreen>("3. ButtonSocial");
			Assert.True(Shown<NetworkErrorDialog>());
			CloseNetworkErrors();
			GameRun.RunUntil(() => social.UIGrid.transform.childCount == Mail().Count(m => m.subject == "Attack" || m.subject == "Defense"));
			Assert.Equal(Mail().Count(m => m.subject == "Defense"), Plates(social).Length);
			AttackLogPlate won = social.UIGrid.GetComponentsInChildren<AttackLogPlate>(true).First(p => p.Name.nonLocalizedText == "Pasha");
			Assert.True(won.WinGroup.activeSelf);
			Assert.Equal("+110", won.TC.nonLocalizedText);
			Assert.All(social.UIGrid.GetComponentsInChildren<BaseLogPlate>(true), p => Assert.Matches(@"^\d+ (sec|min|hours|days) ago$", p.TimeSince.nonLocalizedText));
			Assert.Equal("Page 1 of 3", Label("PagesSwitch/Pages"));
			Assert.Null(GameRun.Find("PagesSwitch/ButtonPrev"));
			GameRun.Tap("PagesSwitch/ButtonNext");
			CloseNetworkErrors();
			GameRun.RunUntil(() => GameRun.Find("PagesSwitch/Pages") != null && Label("PagesSwitch/Pages") == "Page 2 of 3");
			Assert.NotNull(GameRun.Find("PagesSwitch/ButtonPrev"));
			GameRun.RunUntil(() => Env.mail.UnreadMailCount == 0);
			GameRun.RunFrames(30);
			Env.mail.OnUnreadMailCountChanged -= changed;
			Assert.All(Mail(), m => Assert.True(m.isRead));
			Assert.Equal(0, Env.mail.UnreadMailCount);
			Assert.Equal(0, lowest);

			OpenTab<LandingScreen>("0. ButtonHome");
			Assert.Null(GameRun.Find("3. ButtonSocial/Badge"));
		}

		// The debug mail of the offline mail service: a defense and the matching attack report, whose win goes with its loot.
		[Fact]
		public void TestMailGivesADefenseAndAnAttackWhoseWinMatchesTheLoot()
		{
			StartPlayer(true, null);
			Services.MailOffline.TestReceiveMessage();
			PollMail();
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

		// Job 4: in the battle log a lost defense not yet revenged offers revenge (a won one does not). Without energy the
		// tap opens the energy dialog and finds no one; the recharger tapped there gives one energy, and the revenge then
		// finds the attacker free of charge and starts the duel against him (one energy) as a revenge of that mail; its
		// level needs the network. An unread defense opens the new-battles dialog once, without revenge.
		[Fact]
		public void RevengeOnALostDefenseChecksEnergyThenDuelsTheAttacker()
		{
			StartPlayer(true, s =>
			{
				s.PlayerData.EnergyBars = 0;
				s.PlayerData.LastEnergyWaistOrRestore = DateTime.UtcNow;
				s.Inventory.AddCountableItem(CountableItem.Type.one_energy_recharger, 1);
			});
			MailMessage lost = Mail().First(m => m.subject == "Defense" && !JSONCodec.Decode<DefenseBody>(m.body).hadWin);
			lost.isRead = false;
			Env.staticData.NewAttackBattleLogShowed = false;
			OpenTab<PVPLandingScreen>("4. ButtonPVP");
			NewBattleLogDialog dialog = TheShown<NewBattleLogDialog>();
			DefenseLogPlate[] dialogPlates = dialog.UIGrid.GetComponentsInChildren<DefenseLogPlate>(true);
			Assert.Equal(Mail().Count(m => m.subject == "Defense" && !m.isRead), dialogPlates.Length);
			Assert.All(dialogPlates, p => Assert.False(p.RevengeButton.activeSelf));
			GameRun.Tap("NewBattleLogDialog/Button");
			Assert.False(Shown<NewBattleLogDialog>());

			SocialScreen social = OpenTab<SocialScreen>("3. ButtonSocial");
			CloseNetworkErrors();
			GameRun.RunUntil(() => Plates(social).Any(p => p.Message == lost));
			DefenseLogPlate plate = Plates(social).First(p => p.Message == lost);
			Assert.True(plate.RevengeButton.activeSelf);
			Assert.False(plate.WinGroup.activeSelf);
			Assert.Equal(lost.fromPlayerInfo.nickName, plate.Name.nonLocalizedText);
			Assert.False(Plates(social).First(p => p.DefenseWon).RevengeButton.activeSelf);
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;

			GameRun.Tap(plate.RevengeButton);
			Assert.True(Shown<EnergyDialog>());
			Assert.Null(Env.play.rules.gameState.ActiveDuelData);
			GameRun.Tap("EnergyDialog/OneRecharger");
			Assert.Equal(1, Env.play.rules.gameState.PlayerData.EnergyBars);
			GameRun.Tap("EnergyDialog/ButtonClose");
			Assert.False(Shown<EnergyDialog>());

			GameRun.Tap(plate.RevengeButton);
			GameRun.RunUntil(() => Shown<NetworkErrorDialog>());
			Assert.True(PrototypeGame.Mission.IsPVP);
			Assert.Equal(lost.id, Env.play.rules.gameState.ActiveDuelData.revengeMailId);
			Assert.Equal(lost.fromPlayerInfo.playerId, Env.play.rules.gameState.ActiveDuelData.opponentId);
			Restart();
			Assert.Equal(0, Env.play.rules.gameState.PlayerData.EnergyBars);
			Assert.Equal(0, Env.play.rules.gameState.Inventory.GetCountableItemCount("one_energy_recharger"));
			Assert.Equal(sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(0, Env.play.rules.gameState.consecutivePvpFinds);
		}

		// The name typed into the nickname dialog and its OK tapped; the error dialog shown, if any.
		private static StandardDialog EnterNickname(string name)
		{
			GameRun.Find("NicknameDialog/Input").GetComponent<UIInput>().value = name;
			GameRun.Tap("NicknameDialog/ButtonOK");
			GameRun.RunFrames(40);
			return TheShown<StandardDialog>();
		}

		private static void RefusedWith(string lid, string name)
		{
			Assert.Equal(Strings.GetString(lid), EnterNickname(name).Message.nonLocalizedText);
			GameRun.Tap("StandardDialog/OkGroup/ButtonOK");
			Assert.False(Shown<StandardDialog>());
		}

		// Job 8: the landing screen's nickname button opens the dialog with the current name; an empty name, a too long one
		// and one with other characters than letters and digits are refused with their messages and not sent; a good one
		// is kept by the offline server, saved and kept after a restart. The landing screen shows the player's level.
		[Fact]
		public void NicknameIsSetFromTheLandingScreenAndKeptAfterARestart()
		{
			StartPlayer(true, s => { s.nicknameChanged = false; s.PlayerData.Experience = 150; });
			Assert.Equal("Level 2", Label("TopBoard/Level"));
			GameRun.Tap("LandingScreen/ButtonNickname");
			Assert.Equal("Hitman", GameRun.Find("NicknameDialog/Input").GetComponent<UIInput>().value);

			RefusedWith("LID_NICKNAME_INCORRECT_CHARACTERS", "Bad name!");
			RefusedWith("LID_NICKNAME_TOO_LONG", "Abcdefghijklmno");
			RefusedWith("LID_NICKNAME_EMPTY", "");
			Assert.Equal("Hitman", Env.play.rules.gameState.nickname);

			Assert.Null(EnterNickname("Agent47"));
			Assert.False(Shown<NicknameDialog>());
			Restart();
			Assert.Equal("Agent47", Env.play.rules.gameState.nickname);
			Assert.True(Env.play.rules.gameState.nicknameChanged);
		}

		private static void InVIPEvent(GameState state)
		{
			state.Inventory.ZalvodorHardCurrency = 200;
			state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData("m_003"));
			state.WatchdogItems.Add(new WatchdogItem { Id = "vip_event_01", ExpirationTime = DateTime.UtcNow.AddDays(30) });
		}

		// Job 7: the new event's announcement on the landing opens the VIP screen by its details button; the VIP tab,
		// shown while the event runs, shows the hard currency spent and what is left to the next goal,
		// and its buy button opens the bank. Hard currency spent past a goal queues its reward; after the currency change
		// the offline server verifies it, the reward is given and its dialog shown, claimed by tap; saved, and the tab
		// then shows the next goal and its reward.
		[Fact]
		public void HardCurrencySpentPastAVIPGoalGivesItsReward()
		{
			StartPlayer(true, InVIPEvent);
			GameRun.Tap("VIPEventStartedDialog/DetailsButton");
			Assert.False(Shown<VIPEventStartedDialog>());
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is VIPEventScreen);
			VIPEventScreen vip = (VIPEventScreen)ScreensManager.Instance.GetCurrentScreen();
			Assert.Equal("0", vip.SpentLabel.nonLocalizedText);
			Assert.Equal("50", vip.ToNextGoalLabel.nonLocalizedText);
			GameRun.Tap("VIPEventScreen/ButtonBuy");
			Assert.True(Shown<BankDialog>());

			StoreItemRef tesla = Env.play.reference.Get<StoreItemRef>("si_w_tesla_01");
			Env.play.BuyWeapon(tesla, CountableItem.Type.hc, 80, false);
			GameRun.RunUntil(() => Shown<VIPEventRewardDialog>());
			Assert.Empty(Env.play.rules.gameState.PlayerData.PendingVIPEventRewards);
			GameRun.Tap("VIPEventRewardDialog/ButtonClaim");
			Assert.False(Shown<VIPEventRewardDialog>());

			Restart();
			GameState saved = Env.play.rules.gameState;
			Assert.Equal(200 - 80 + 5, saved.Inventory.HardCurrency);
			Assert.Equal(80, saved.PlayerData.CurrentVIPEventHCSpent);
			Assert.Empty(saved.PlayerData.PendingVIPEventRewards);
			vip = OpenTab<VIPEventScreen>("5. ButtonVIP");
			Assert.Equal("80", vip.SpentLabel.nonLocalizedText);
			Assert.Equal("120", vip.ToNextGoalLabel.nonLocalizedText);
			Assert.Equal("35% less damage", Label("Reward/One/VIPEventRewardPartPlateLarge/ItemGroup/Amount"));
		}

		// The new VIP event's announcement, shown once on the landing, closes by its close button.
		[Fact]
		public void TheVIPEventAnnouncementClosesByItsCloseButton()
		{
			StartPlayer(true, InVIPEvent);
			GameRun.Tap("VIPEventStartedDialog/ButtonClose");
			Assert.False(Shown<VIPEventStartedDialog>());
			Assert.IsType<LandingScreen>(ScreensManager.Instance.GetCurrentScreen());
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

		// Job 6: the leaderboards come from the Gluon server, unreachable here: the social screen's leaderboards tab shows
		// the network error and its error plate, no entries; the battle log tab switches back. The PVP event panel stays
		// off without a network.
		[Fact]
		public void LeaderboardsShowTheirErrorAndTheEventPanelIsOffWithoutNetwork()
		{
			StartPlayer(true, null);
			PVPLandingScreen landing = OpenTab<PVPLandingScreen>("4. ButtonPVP");
			Assert.False(landing.EventPanel.gameObject.activeSelf);

			SocialScreen social = OpenTab<SocialScreen>("3. ButtonSocial");
			CloseNetworkErrors();
			Assert.Equal("BattleLogSocial", social.GetScreenName());
			GameRun.Tap("Tabs/2. LeaderboardsButton");
			GameRun.RunFrames(10);
			Assert.True(Shown<NetworkErrorDialog>());
			Assert.True(social.Leaderboards.gameObject.activeSelf);
			Assert.False(social.BattleLog.gameObject.activeSelf);
			Assert.True(social.Leaderboards.errorPlate.activeSelf);
			Assert.False(social.Leaderboards.loadingPlate.activeSelf);
			Assert.Empty(social.UIGrid.GetComponentsInChildren<LeaderboardPlate>(true));
			CloseNetworkErrors();

			GameRun.Tap("Tabs/1. BattleLogButton");
			Assert.True(social.BattleLog.gameObject.activeSelf);
			Assert.False(social.Leaderboards.gameObject.activeSelf);
			Assert.Equal("BattleLogSocial", social.GetScreenName());
		}

		// The event's end mail (as the mail events hand it to Play): marked read by the offline server, the place reward
		// for the rank is given, the score starts again, the reward dialog shows the rank and is claimed by tap; saved.
		[Fact]
		public void PVPEventFinishedGivesThePlaceRewardForTheRank()
		{
			StartPlayer(true, s => { s.AP = 250; s.consecutiveWins = 3; });
			int hc = Env.play.rules.gameState.Inventory.HardCurrency;
			Env.play.PVPEventFinished(new PVPEventFinishedBody { leaderboard = "test_event01", leaderboardRank = 5 }, "mail_event");
			GameRun.RunUntil(() => Shown<PVPEventRewardDialog>());
			Assert.Equal("You finished at rank 5", TheShown<PVPEventRewardDialog>().Message.nonLocalizedText);
			GameRun.Tap("PVPEventRewardDialog/ButtonClaim");
			GameRun.RunUntil(() => !Shown<PVPEventRewardDialog>());

			Restart();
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
			Assert.True(Shown<HardCurrencyDialog>());
			int energy = Env.play.rules.gameState.Inventory.GetCountableItemCount("one_energy_recharger");
			Env.play.AddRewardFrom(new[] { Message("cva_1", new CVAOfferNotifyBody { offersIds = new List<string> { "cva_energy" } }, false) });
			GameRun.RunFrames(5);

			Restart();
			Assert.Equal(hc + 30, Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.Equal(energy + 1, Env.play.rules.gameState.Inventory.GetCountableItemCount("one_energy_recharger"));
		}
	}
}
