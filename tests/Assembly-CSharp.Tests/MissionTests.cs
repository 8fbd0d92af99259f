using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Destructible;
using PlayerController = Zenmetor.ContractKiller3.GameplayController.PlayerController;

namespace AssemblyCSharp.Tests
{
	// Issue 7: the campaign map, a mission played from its briefing to its reward.
	public class MissionTests
	{
		// The Campaign tab, then a tap on the plate of the mission: the screen and its side panel.
		private static PVECampaignScreen OpenMap()
		{
			BottomBoard board = ScreensManager.Instance.BottomBoard;
			board.TabControl.SelectItem(board.CampaignButton, true);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen);
			PVECampaignScreen screen = (PVECampaignScreen)ScreensManager.Instance.GetCurrentScreen();
			GameRun.RunUntil(() => !screen.IsReorganizing);
			return screen;
		}

		private static MissionNodePlate Plate(PVECampaignScreen screen, string missionId)
		{
			return screen.GetComponentsInChildren<MissionNodePlate>(true).First(p => p.CurrentMission != null && p.CurrentMission.id == missionId);
		}

		// A saved player past the tutorial with the given missions completed (repeatable ones some minutes ago).
		private static void StartPlayerWith(System.Action<GameState> edit, params string[] completed)
		{
			GameRun.NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			foreach (string id in completed)
			{
				state.PlayerData.CompletedMissions_02.Add(id == "m_006" || id == "m_007" ? new CompletedRepeatableMissionData(id, System.DateTime.UtcNow.AddMinutes(-10)) : new CompletedMissionData(id));
			}
			if (edit != null)
			{
				edit(state);
			}
			GameRun.Save(state);
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		private static CampaignScreenSidePanel SidePanel(PVECampaignScreen screen)
		{
			return screen.GetComponentsInChildren<CampaignScreenSidePanel>(true).Single();
		}

		// Taps the mission's plate and Play: the game level with the mission's first room.
		private static void PlayMission(string missionId)
		{
			PVECampaignScreen screen = OpenMap();
			Plate(screen, missionId).OnPlateClicked();
			GameRun.RunFrames(2);
			ScreensManager.Instance.BottomBoard.OnPlayTapped();
			GameRun.RunUntil(() => GameplayController.isGameplayActive && PlayerController.Protagonist != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom.UnitController.Units.Count > 0);
		}

		// Shoots every enemy of the room as the player's weapon does, through Unit's damage members.
		private static int KillRoom()
		{
			Room room = PlayerController.Protagonist.roomBehaviour.CurrentRoom;
			IWeapon weapon = PlayerController.WeaponController.CurrentWeapon;
			int killed = 0;
			foreach (Unit unit in room.UnitController.Units.ToArray())
			{
				unit.Damage(weapon, new DamageDescription(unit.maxHP), null);
				killed++;
			}
			GameRun.RunFrames(2);
			return killed;
		}

		private static void CloseResultAndReturn()
		{
			ResultDialog result = null;
			GameRun.RunUntil(() => (result = Object.FindObjectOfType<ResultDialog>()) != null);
			result.OnNextTapped();
			GameRun.RunUntil(() => Application.loadedLevel == (int)Level.MenuLevel && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen);
		}

		[Fact]
		public void MissionPickedOnTheMapAndWonGivesItsRewardAndShowsCompleted()
		{
			GameRun.StartSavedPlayer();
			Inventory start = new Inventory(Env.play.rules.gameState);
			RewardRef reward = Env.play.reference.Get<RewardRef>("rw_story_win");

			PlayMission("m_001");
			Assert.Equal((int)Level.GameLevel, Application.loadedLevel);
			Assert.Equal("m_001", Env.play.rules.gameState.ActiveMissionID);
			int killed = KillRoom();
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			Assert.Equal(killed, ((ObjectiveKillAll)Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective).EnemiesKilled);
			CloseResultAndReturn();

			GameRun.Start();
			GameState state = Env.play.rules.gameState;
			Assert.True(Env.play.rules.IsMissionCompleted("m_001"));
			Assert.Equal(start.sc + reward.sc, state.Inventory.SoftCurrency);
			Assert.Equal(start.tc + reward.tc, state.Inventory.ThirdCurrency);
			Assert.Equal(start.xp + reward.xp, state.PlayerData.Experience);
		}

		[Fact]
		public void MissionForfeitedFromThePauseDialogIsLostWithTheLossReward()
		{
			GameRun.StartSavedPlayer();
			Inventory start = new Inventory(Env.play.rules.gameState);
			RewardRef reward = Env.play.reference.Get<RewardRef>("rw_story_lose");

			PlayMission("m_001");
			GameMessenger.Get<MessageInput>().Send(MessageInput.Type.Pause, true);
			PauseDialog pause = Object.FindObjectOfType<PauseDialog>();
			pause.OnForfeitClicked();
			Object.FindObjectOfType<StandardDialog>().OnYesTapped();
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			Assert.Equal(Zenmetor.ContractKiller3.GameplayController.ObjectiveResult.Forfeit, Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective.Result);
			CloseResultAndReturn();

			GameRun.Start();
			Assert.False(Env.play.rules.IsMissionCompleted("m_001"));
			Assert.Equal(start.sc + reward.sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(start.xp + reward.xp, Env.play.rules.gameState.PlayerData.Experience);
		}

		[Fact]
		public void MapShowsOnlyTheMissionsOpenToThePlayerAndAWeaponLockForAMissingWeapon()
		{
			StartPlayerWith(state => state.Inventory.UnequipWeapon("w_sniper_01"), "m_001", "m_002");

			PVECampaignScreen screen = OpenMap();
			MissionNodePlate[] plates = screen.GetComponentsInChildren<MissionNodePlate>(true);
			Assert.Equal(new[] { "m_003" }, plates.SelectMany(p => p.Missions).Select(m => m.id).ToArray());
			Plate(screen, "m_003").OnPlateClicked();
			Assert.IsType<CampaignScreenSidePanelWeaponLock>(SidePanel(screen));

			ScreensManager.Instance.BottomBoard.OnPlayTapped();
			GameRun.RunFrames(5);
			Assert.Equal((int)Level.MenuLevel, Application.loadedLevel);
		}

		[Fact]
		public void RepeatableMissionWonLocksTheSetByItsTimerUntilUnlockedForCurrency()
		{
			StartPlayerWith(null, "m_001", "m_002", "m_003", "m_007");
			int hc = Env.play.rules.gameState.Inventory.HardCurrency;

			PlayMission("m_006");
			KillRoom();
			CloseResultAndReturn();

			PVECampaignScreen screen = (PVECampaignScreen)ScreensManager.Instance.GetCurrentScreen();
			GameRun.RunUntil(() => !screen.IsReorganizing);
			Assert.True(Env.play.rules.IsMissionLockedByTimer("m_007", Env.serverTime.UtcNow));
			Plate(screen, "m_007").OnPlateClicked();
			Assert.IsType<CampaignScreenSidePanelTimer>(SidePanel(screen));
			StoreBuyButton buy = SidePanel(screen).GetComponentInChildren<StoreBuyButton>(true);
			GameRun.RunFrames(5);
			buy.OnButtonClicked();
			GameRun.RunFrames(2);
			Assert.IsType<CampaignScreenSidePanelBriefing>(SidePanel(screen));

			GameRun.Start();
			StoreItemRef unlock = Env.play.reference.Get<StoreItemRef>("si_set_airfield");
			Assert.Equal(hc - Env.play.rules.GetPrice(unlock, CountableItem.Type.hc), Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.False(Env.play.rules.IsMissionLockedByTimer("m_007", Env.serverTime.UtcNow));
			Assert.False(Env.play.rules.IsMissionLockedByTimer("m_006", Env.serverTime.UtcNow));
		}

		private class Inventory
		{
			public int sc;
			public int tc;
			public int xp;

			public Inventory(GameState state)
			{
				sc = state.Inventory.SoftCurrency;
				tc = state.Inventory.ThirdCurrency;
				xp = state.PlayerData.Experience;
			}
		}
	}
}
