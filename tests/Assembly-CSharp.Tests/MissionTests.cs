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
