using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Destructible;
using PlayerController = Zenmetor.ContractKiller3.GameplayController.PlayerController;

namespace AssemblyCSharp.Tests
{
	// Issue 9: the onboarding tutorial and the contextual tutorials.
	public class TutorialTests
	{
		[Fact]
		public void NewPlayerBootsIntoTheFirstTutorialMission()
		{
			GameRun.NewFolder();
			GameRun.Start();
			GameRun.RunUntil(() => GameplayController.Present && SavedStep() == "Mission_001");

			Assert.Equal("m_001", PrototypeGame.Mission.Ref.id);
			Assert.Equal(TutorialData.Step.Mission_001, Env.tutorial.SavedStep);
			Settle();
		}

		// The Tesla tutorial: in a mission with the energy rifle (the trial lends it) its story shows, then it waits for charged
		// shots (the HUD shows the charges while Fire is held); Fire held until more charges than it asks for ends it, and it
		// is recorded so that it never shows again.
		[Fact]
		public void TeslaContextualTutorialShowsInAMissionWithTheEnergyRifleOnlyOnce()
		{
			StartAt(TutorialData.Step.Completed, "m_001,m_002,m_003");
			Fight("m_006");
			GameRun.RunUntil(() => Object.FindObjectOfType<StoryDialog>() != null);
			Assert.IsType<ContextualTutorialStep_Tesla>(Env.contextualTutorial.GetActiveTutorial());
			ContinueStory();
			PlayerWeaponRef tesla = PlayerController.WeaponController.CurrentWeapon.Ref;
			int asked = RefUtils.GetInt(Env.play.reference, "tutorial_tesla_charge_count");
			string shown = null;
			HUDPlay.Hold("ButtonFire", (int)(30 * (asked + 0.5f) / tesla.charges_per_second), () =>
			{
				GameObject charges = GameRun.Find("HUD/ChargeIndicator/Label");
				shown = charges != null ? charges.GetComponent<Zenmetor.LabelLocalization>().nonLocalizedText : null;
				return false;
			});
			Assert.Equal(asked.ToString(), shown);
			Assert.Null(GameRun.Find("HUD/ChargeIndicator"));
			Assert.NotNull(Env.contextualTutorial.GetActiveTutorial());

			GameRun.RunFrames(30);
			HUDPlay.Hold("ButtonFire", (int)(30 * tesla.max_charges / tesla.charges_per_second) + 1);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Assert.Equal(1, PlayerPrefs.GetInt(new ContextualTutorialStep_Tesla().ToString(), 0));
			Forfeit();

			Fight("m_006");
			GameRun.RunFrames(10);
			Assert.Null(Object.FindObjectOfType<StoryDialog>());
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Forfeit();
		}

		// The grenade tutorial gives a sticky grenade for mission 2: ended unused, the mission takes it back; thrown, it ends.
		[Fact]
		public void GrenadeContextualTutorialGivesAGrenadeThatAMissionEndedUnusedTakesBack()
		{
			StartAt(TutorialData.Step.Completed, "m_001");
			int grenades = Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade);
			Fight("m_002");
			GameRun.RunUntil(() => Object.FindObjectOfType<StoryDialog>() != null);
			Assert.Equal(grenades, Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade));
			ContinueStory();
			Assert.Equal(grenades + 1, Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade));
			Assert.IsType<ContextualTutorialStep_Grenade>(Env.contextualTutorial.GetActiveTutorial());
			Forfeit();
			Assert.Equal(grenades, Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade));
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());

			Fight("m_002");
			ContinueStory();
			HUDPlay.Tap("ButtonSticky");
			GameRun.RunFrames(2);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Assert.Equal(grenades, Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade));
			Forfeit();
		}

		// The medkit tutorial: once the guards' fire takes the player's health low, a medkit is given and the arrow points at
		// the medkit button; a tap heals him with it. Recorded at once, so the next mission's low health shows nothing.
		[Fact]
		public void MedkitContextualTutorialShowsAtLowHealthOnlyOnce()
		{
			StartAt(TutorialData.Step.Completed, "");
			int medkits = Env.play.rules.GetAmount(CountableItem.Type.medkit);
			float low = RefUtils.GetFloat(Env.play.reference, "tutorial_medkit_low_health");
			Fight("m_001");
			Protagonist player = PlayerController.Protagonist;
			GameRun.RunUntil(() => player.hp < player.maxHP * 0.5f);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());

			GameRun.RunUntil(() => player.hp < player.maxHP * low, 3000);
			GameRun.RunFrames(2);
			TutorialHUD hud = Object.FindObjectOfType<TutorialHUD>();
			Assert.IsType<ContextualTutorialStep_Medkit>(Env.contextualTutorial.GetActiveTutorial());
			Assert.Equal(medkits + 1, Env.play.rules.GetAmount(CountableItem.Type.medkit));
			Assert.Same(hud.Elements.GetFirst(TutorialElements.ItemType.MedkitButton).GetSpriteRect(), hud.Arrow.Target);
			float hp = player.hp;
			HUDPlay.Tap(hud.Arrow.Target.gameObject);
			GameRun.RunFrames(2);
			Assert.True(player.hp > hp);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Assert.Equal(medkits, Env.play.rules.GetAmount(CountableItem.Type.medkit));
			Forfeit();

			Fight("m_001");
			GameRun.RunUntil(() => PlayerController.Protagonist.hp < PlayerController.Protagonist.maxHP * low, 3000);
			GameRun.RunFrames(2);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Forfeit();
		}

		// The rocketeer tutorial, in the bomb mission whose villa room has a rocketeer: he aims at the player's cover; the game
		// pauses with only the cover buttons usable until he changes cover, which the rocket then misses. A mission ended while
		// paused (the back key pauses it) resumes the game and leaves the tutorial to show again; once done, it never shows again
		// (the next time his rocket hits the player who stays).
		[Fact]
		public void RocketeerContextualTutorialInTheBombMissionPausesUntilTheCoverChangesOnlyOnce()
		{
			StartAt(TutorialData.Step.Completed, "m_001,m_002,m_003,m_006");
			Fight("m_007");
			GameRun.RunUntil(() => Env.contextualTutorial.GetActiveTutorial() is ContextualTutorialStep_Rocketeer);
			Assert.Equal(0f, Time.timeScale);
			GameObject pause = GameRun.Find("HUD/ButtonPause");
			Assert.True(HUDPlay.IsShown(pause));
			Assert.False(HUDPlay.IsTouchable(pause));
			Forfeit(true);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, PlayerPrefs.GetInt(new ContextualTutorialStep_Rocketeer().ToString(), 0));

			Fight("m_007");
			GameRun.RunUntil(() => Env.contextualTutorial.GetActiveTutorial() is ContextualTutorialStep_Rocketeer);
			TutorialHUD hud = Object.FindObjectOfType<TutorialHUD>();
			Assert.Same(hud.Elements.GetFirst(TutorialElements.ItemType.ChangeCoverLeft).GetSpriteRect(), hud.Arrow.Target);
			Assert.True(hud.Elements.GetFirst(TutorialElements.ItemType.MedkitButton).Locked);
			Protagonist player = PlayerController.Protagonist;
			float hp = player.hp;
			HUDPlay.Tap(hud.Arrow.Target.gameObject);
			GameRun.RunFrames(2);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, PlayerPrefs.GetInt(new ContextualTutorialStep_Rocketeer().ToString(), 0));
			GameRun.RunUntil(() => !PlayerController.IsPlayerMoving() && player.travelingBehaviour.CurrentNode.name == "PlayerNodeLeft");
			GameRun.RunFrames(30 * 3);
			Assert.True(player.hp > hp - RocketDamage());
			Forfeit();

			Fight("m_007");
			player = PlayerController.Protagonist;
			GameRun.RunUntil(() => player.hp <= player.maxHP - RocketDamage());
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Assert.Equal(1f, Time.timeScale);
			Forfeit();
		}

		private static float RocketDamage()
		{
			return Env.play.reference.Get<GuardRef>("guard_rocketeer_lvl1").damage_value;
		}

		// The zoom tutorial: in the zoom mission with a sniper rifle only the zoom button stays usable until the player taps
		// it and looks through the scope.
		[Fact]
		public void ZoomContextualTutorialLeavesOnlyTheZoomButtonUntilThePlayerZooms()
		{
			StartAt(TutorialData.Step.Completed, "m_001,m_002");
			Fight("m_003");
			ContinueStory();
			TutorialHUD hud = Object.FindObjectOfType<TutorialHUD>();
			Assert.IsType<ContextualTutorialStep_Zoom>(Env.contextualTutorial.GetActiveTutorial());
			Assert.False(hud.Elements.GetFirst(TutorialElements.ItemType.ZoomButton).Locked);
			Assert.True(hud.Elements.GetFirst(TutorialElements.ItemType.Fire).Locked);

			HUDPlay.Tap("ButtonZoom");
			GameRun.RunFrames(3);
			Assert.Null(Env.contextualTutorial.GetActiveTutorial());
			Assert.False(hud.Elements.GetFirst(TutorialElements.ItemType.Fire).Locked);
			Assert.Equal(PlayerController.WeaponController.CurrentWeapon.Ref.zooming_fov, PlayerController.PlayerCameraController.Camera.fieldOfView);
			Forfeit();
		}

		// The open screen's tutorial overlay is switched on with it (the step's arrow shows on it) and off when it closes.
		[Fact]
		public void TheOpenScreensTutorialHUDIsActiveWhileItIsOpen()
		{
			StartAt(TutorialData.Step.After_Mission_001, "m_001");
			GameRun.RunUntil(() => Env.tutorial.ActiveStep is TutorialStep_BackFromStore);
			BaseScreen map = ScreensManager.Instance.GetCurrentScreen();
			Assert.True(map.TutorialHUD.IsActive);
			Assert.Same(ScreensManager.Instance.TopBoard.BackButton.GetComponent<UIWidget>(), map.TutorialHUD.Arrow.Target);

			ScreensManager.Instance.SwitchTo<LandingScreen>();
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			Assert.False(map.TutorialHUD.IsActive);
			Assert.False(map.TutorialHUD.Arrow.Visible);
			Assert.True(ScreensManager.Instance.GetCurrentScreen().TutorialHUD.IsActive);
			Settle();
		}

		// A mission the tutorial does not start, played as a player does: its plate on the map, then Play on its briefing.
		private static void Fight(string missionId)
		{
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);
			if (!(ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen))
				GameRun.Tap("6. ButtonCampaign");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen);
			PlayFromTheMap(missionId);
			GameRun.RunUntil(() => GameplayController.isGameplayActive && PlayerController.Protagonist != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom != null);
		}

		// The HUD's pause button (or the back key), the pause dialog's forfeit, yes; the result dialog left: back on the map.
		private static void Forfeit(bool backKey = false)
		{
			if (backKey)
				PlayerLoop.PressKey(KeyCode.Escape);
			else
				HUDPlay.Tap("ButtonPause");
			GameRun.RunUntil(() => Time.timeScale == 0f && GameRun.Find("PauseDialog/ButtonExit") != null);
			GameRun.Tap("PauseDialog/ButtonExit");
			GameRun.Tap("ButtonYes");
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			GameRun.RunUntil(() => GameRun.Find("ResultDialog/LeaveButton") != null);
			GameRun.Tap("ResultDialog/LeaveButton");
			GameRun.RunUntil(() => Application.loadedLevel == (int)Level.MenuLevel && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);
		}

		// The whole tutorial from a new player's first start, played by taps as a player does: the missions won by firing
		// (from the map, which selects the next one, by Play when the tutorial does not start them), the story dialogs closed,
		// the buttons the arrow points at tapped (Back, mission 5's covers); every saved step in order (read each frame: a step
		// with nothing to show is saved for one frame only), then the tutorial ends on the menu with no arrow left.
		[Fact]
		public void NewPlayerGoesThroughTheWholeTutorialToTheMenu()
		{
			GameRun.NewFolder();
			GameRun.Start();
			List<TutorialData.Step> saved = new List<TutorialData.Step>();
			Action record = () =>
			{
				if (Env.tutorial != null && (saved.Count == 0 || saved[saved.Count - 1] != Env.tutorial.SavedStep))
					saved.Add(Env.tutorial.SavedStep);
			};
			for (int i = 0; i < 1200 && Env.tutorial != null; i++)
			{
				GameRun.RunFrames(1);
				if (Env.tutorial == null)
					break;
				record();
				if (i % 3 != 2)
					continue;
				TutorialStep step = Env.tutorial.ActiveStep;
				if (GameRun.Find("StoryDialog/Button") != null)
					GameRun.Tap("StoryDialog/Button");
				else if (step is TutorialStep_ChangeCover && Env.tutorial.hud.Arrow.Visible)
					HUDPlay.Tap(Env.tutorial.hud.Arrow.Target.gameObject);
				else if (step is TutorialStep_ChangeCover)
					continue;
				else if (GameplayController.isGameplayActive)
					WinMission(PrototypeGame.Mission.Ref.id, record);
				else if (step is TutorialStep_Back)
					GameRun.Tap("ButtonBack");
				else if (step is TutorialStep_Mission && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen)
					GameRun.Tap("ButtonPlay");
			}
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);
			Settle();

			Assert.Null(Env.tutorial);
			Assert.False(ScreensManager.Instance.GetCurrentScreen().TutorialHUD.Arrow.Visible);
			Assert.Equal(new[] { TutorialData.Step.Mission_001, TutorialData.Step.After_Mission_001, TutorialData.Step.After_Mission_001_WithAssault,
				TutorialData.Step.Mission_002, TutorialData.Step.After_Mission_002, TutorialData.Step.Mission_003, TutorialData.Step.After_Mission_003,
				TutorialData.Step.After_Mission_003_WithUpgrade, TutorialData.Step.Mission_004, TutorialData.Step.Wait_For_Mission_005, TutorialData.Step.Mission_005,
				TutorialData.Step.Until_After_Mission_006, TutorialData.Step.After_Mission_006, TutorialData.Step.Mission_1001, TutorialData.Step.WaitForSomeMissions }, saved);
			Assert.Equal("PVP", SavedStep());
			Assert.True(Env.play.rules.gameState.Inventory.HasWeapon("w_assault_02"));
			Assert.Contains(RefUtils.GetString(Env.play.reference, "tutorial_weapon_upgrade"), Env.play.rules.gameState.Inventory.GetWeaponUpgrades());
		}

		// Fires at the enemies of each room until the mission is won, then taps through the result (reward, level-up) dialogs,
		// calling eachFrame after every frame of these.
		private static void WinMission(string missionId, Action eachFrame)
		{
			GameRun.RunUntil(() => GameplayController.isGameplayActive && PlayerController.Protagonist != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom != null);
			Assert.Equal(missionId, PrototypeGame.Mission.Ref.id);
			HUDPlay.FireUntil(() => !GameplayController.isGameplayActive, 6000);
			Assert.True(ZenmetorObjective().Completed);
			GameRun.RunUntil(() => GameRun.Find("ResultDialog/LeaveButton") != null);
			GameRun.Tap("ResultDialog/LeaveButton");
			eachFrame();
			for (int i = 0; i < 200 && Application.loadedLevel != (int)Level.MenuLevel; i++)
			{
				foreach (string button in new[] { "LevelUpDialog/ButtonOK", "MissionRewardDialog/ButtonClaim" })
				{
					if (GameRun.Find(button) != null)
					{
						GameRun.Tap(button);
						eachFrame();
					}
				}
				GameRun.RunFrames(1);
				eachFrame();
			}
		}

		private static Objective ZenmetorObjective()
		{
			return Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective;
		}

		// Taps the mission's plate on the open map, then Play on its briefing.
		private static void PlayFromTheMap(string missionId)
		{
			PVECampaignScreen map = (PVECampaignScreen)ScreensManager.Instance.GetCurrentScreen();
			GameRun.RunUntil(() => !map.IsReorganizing);
			GameRun.Tap(map.GetComponentsInChildren<MissionNodePlate>(true).First(p => p.CurrentMission != null && p.CurrentMission.id == missionId));
			GameRun.RunFrames(3);
			GameRun.Tap("ButtonPlay");
		}

		private static void ContinueStory()
		{
			GameRun.RunUntil(() => GameRun.Find("StoryDialog/Button") != null);
			GameRun.Tap("StoryDialog/Button");
			GameRun.RunFrames(2);
		}

		// After mission 1 the map opens; tapping Back (the arrow's target) buys the tutorial's assault rifle and saves the step,
		// the arrow then points at the bottom board's Play, which starts mission 2 (the map selected it).
		[Fact]
		public void BackOnTheMapAfterMission1BuysTheAssaultRifleAndLeadsToMission2()
		{
			StartAt(TutorialData.Step.After_Mission_001, "m_001");
			GameRun.RunUntil(() => Env.tutorial.ActiveStep is TutorialStep_BackFromStore);
			StoreItemRef rifle = Env.play.reference.GetAll<StoreItemRef>().Find(i => i.item_id == "w_assault_02");
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency - Env.play.rules.GetPrice(rifle, CountableItem.Type.sc);
			Assert.NotNull(ScreensManager.Instance.GetCurrentScreen().TutorialHUD.Arrow.Target);

			GameRun.Tap("ButtonBack");
			GameRun.RunUntil(() => Env.tutorial.SavedStep == TutorialData.Step.Mission_002 && Env.tutorial.ActiveStep is TutorialStep_Mission);
			Assert.True(Env.play.rules.gameState.Inventory.HasWeapon("w_assault_02"));
			Assert.Equal(sc, Env.play.rules.gameState.Inventory.SoftCurrency);

			UIWidget arrowAt = ScreensManager.Instance.GetCurrentScreen().TutorialHUD.Arrow.Target;
			Assert.Same(ScreensManager.Instance.BottomBoard.PlayButton, arrowAt.gameObject);
			GameRun.Tap(arrowAt);
			GameRun.RunUntil(() => GameplayController.Present);
			Assert.Equal("m_002", PrototypeGame.Mission.Ref.id);
			Settle();

			GameRun.Start();
			Assert.Equal(TutorialData.Step.Mission_002, Env.play.rules.gameState.TutorialData.GetCurrentStep());
			Assert.True(Env.play.rules.gameState.Inventory.HasWeapon("w_assault_02"));
			Assert.Equal(sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Settle();
		}

		// Each saved step starts with its own first sub-step; the steps with nothing to show pass on to the next one.
		[Theory]
		[InlineData(TutorialData.Step.After_Mission_001, "m_001", typeof(TutorialStep_After_Mission_001), TutorialData.Step.After_Mission_001)]
		[InlineData(TutorialData.Step.After_Mission_001_WithAssault, "m_001", typeof(TutorialStep_After_Mission_001_WithAssault), TutorialData.Step.After_Mission_001_WithAssault)]
		[InlineData(TutorialData.Step.After_Mission_002, "m_001,m_002", typeof(TutorialStep_After_Mission_002), TutorialData.Step.After_Mission_002)]
		[InlineData(TutorialData.Step.After_Mission_003, "m_001,m_002,m_003", typeof(TutorialStep_After_Mission_003), TutorialData.Step.After_Mission_003)]
		[InlineData(TutorialData.Step.After_Mission_003_WithUpgrade, "m_001,m_002,m_003", typeof(TutorialStep_After_Mission_003_WithUpgrade), TutorialData.Step.After_Mission_003_WithUpgrade)]
		[InlineData(TutorialData.Step.Wait_For_Mission_005, "m_001,m_002,m_003,m_004", typeof(TutorialStep_Mission), TutorialData.Step.Mission_005)]
		[InlineData(TutorialData.Step.After_Mission_006, "m_001,m_002,m_003,m_004,m_005,m_006", typeof(TutorialStep_After_Mission_006), TutorialData.Step.After_Mission_006)]
		public void EachSavedStepStartsItsFirstSubStep(TutorialData.Step saved, string completed, Type first, TutorialData.Step running)
		{
			StartAt(saved, completed);
			GameRun.RunUntil(() => Env.tutorial != null && Env.tutorial.ActiveStep != null);

			Assert.IsType(first, Env.tutorial.ActiveStep);
			Assert.Equal(running, Env.tutorial.SavedStep);
			Settle();
		}

		// Offline the steps after the campaign part count as completed: those players get the menu as any player.
		[Theory]
		[InlineData(TutorialData.Step.Cheat_BeforePVP)]
		[InlineData(TutorialData.Step.PVP)]
		[InlineData(TutorialData.Step.Base)]
		[InlineData(TutorialData.Step.BaseWithUpgrade)]
		[InlineData(TutorialData.Step.Collect)]
		public void OfflineTheStepsAfterTheCampaignCountAsCompleted(TutorialData.Step saved)
		{
			StartAt(saved, "m_001,m_002,m_003,m_004,m_005,m_006");
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);

			Assert.Null(Env.tutorial);
			Assert.False(TutorialProps.InProgress);
			Settle();
		}

		// The last steps with nothing to show end the tutorial: the next saved step counts as completed, the service stops.
		[Theory]
		[InlineData(TutorialData.Step.WaitForSomeMissions, "PVP")]
		[InlineData(TutorialData.Step.Complete, "Completed")]
		public void TheLastStepsEndTheTutorialAndOpenTheMenu(TutorialData.Step saved, string next)
		{
			StartAt(saved, "m_001,m_002,m_003,m_004,m_005,m_006");
			GameRun.RunUntil(() => Env.tutorial == null && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null);
			Settle();

			Assert.Equal(next, SavedStep());
			Assert.False(TutorialProps.StoreLocked);
		}

		private static void StartAt(TutorialData.Step step, string completedMissions)
		{
			GameRun.NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(step);
			foreach (string id in completedMissions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData(id));
			GameRun.Save(state);
			GameRun.Start();
		}

		// The offline server saves a tutorial step a second later: let it land in this test's folder (two seconds with no new step).
		private static void Settle()
		{
			TutorialData.Step last = Env.play.rules.gameState.TutorialData.GetCurrentStep();
			for (int quiet = 0; quiet < 60; quiet++)
			{
				GameRun.RunFrames(1);
				if (Env.play.rules.gameState.TutorialData.GetCurrentStep() != last)
				{
					last = Env.play.rules.gameState.TutorialData.GetCurrentStep();
					quiet = -1;
				}
			}
		}

		// The tutorial step in the offline server's save file.
		private static string SavedStep()
		{
			string path = Path.Combine(Application.persistentDataPath, "offline_progress.json");
			if (!File.Exists(path))
				return null;
			Match m = Regex.Match(File.ReadAllText(path), "\"CurrentStep\"\\s*:\\s*\"(\\w+)\"");
			return m.Success ? m.Groups[1].Value : null;
		}
	}
}
