using System.Collections.Generic;
using System.IO;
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
		// The Campaign tab (unless the map is open), then a tap on the plate of the mission: the screen and its side panel.
		private static PVECampaignScreen OpenMap()
		{
			if (!(ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen))
				GameRun.Tap("6. ButtonCampaign");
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
			GameRun.Tap(Plate(screen, missionId));
			GameRun.RunFrames(2);
			GameRun.Tap("ButtonPlay");
			GameRun.RunUntil(() => GameplayController.isGameplayActive && PlayerController.Protagonist != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom != null && PlayerController.Protagonist.roomBehaviour.CurrentRoom.UnitController.Units.Count > 0);
		}

		// Fires at the enemies of the room (the HUD's Fire button) until none is left; how many there were.
		private static int KillRoom()
		{
			Room room = PlayerController.Protagonist.roomBehaviour.CurrentRoom;
			int enemies = room.UnitController.Units.Count;
			HUDPlay.FireUntil(() => room.UnitController.Units.Count == 0 || !GameplayController.isGameplayActive);
			GameRun.RunFrames(2);
			return enemies;
		}

		// Taps through the end of the mission (Next on the result, Claim on the reward items, OK on the level-up) back to the map.
		private static void CloseResultAndReturn()
		{
			GameRun.RunUntil(() => GameRun.Find("ResultDialog/LeaveButton") != null);
			HashSet<GameObject> tapped = new HashSet<GameObject>();
			GameRun.RunUntil(() =>
			{
				foreach (string button in new[] { "ResultDialog/LeaveButton", "MissionRewardDialog/ButtonClaim", "LevelUpDialog/ButtonOK" })
				{
					GameObject shown = GameRun.Find(button);
					if (shown != null && tapped.Add(shown))
					{
						GameRun.Tap(shown);
					}
				}
				return Application.loadedLevel == (int)Level.MenuLevel && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen;
			});
			// The map's animations end: it takes taps again within five seconds (each of its waits gives up at six).
			GameRun.RunUntil(() => !((PVECampaignScreen)ScreensManager.Instance.GetCurrentScreen()).IsReorganizing, 150);
			GameRun.RunFrames(30);
		}

		[Fact]
		public void MissionPickedOnTheMapAndWonGivesItsRewardAndShowsCompleted()
		{
			GameRun.StartSavedPlayer();
			Inventory start = new Inventory(Env.play.rules.gameState);
			RewardRef reward = Env.play.reference.Get<RewardRef>("rw_story_win");

			Assert.False(Plate(OpenMap(), "m_001").GetComponentInChildren<MissionIcon>().WeaponTypeLabel.gameObject.activeInHierarchy);
			PlayMission("m_001");
			Assert.Equal((int)Level.GameLevel, Application.loadedLevel);
			Assert.Equal("m_001", Env.play.rules.gameState.ActiveMissionID);
			int killed = KillRoom();
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			Assert.Equal(killed, ((ObjectiveKillAll)Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective).EnemiesKilled);
			CloseResultAndReturn();
			PVECampaignScreen map = (PVECampaignScreen)ScreensManager.Instance.GetCurrentScreen();
			string[] shown = map.GetComponentsInChildren<MissionNodePlate>().SelectMany(p => p.Missions).Select(m => m.id).ToArray();
			Assert.DoesNotContain("m_001", shown);
			Assert.Contains("m_002", shown);
			GameRun.Tap(Plate(map, "m_002"));
			Assert.IsType<CampaignScreenSidePanelBriefing>(SidePanel(map));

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
			HUDPlay.Tap("ButtonPause");
			Assert.Equal(0f, Time.timeScale);
			GameRun.Tap("PauseDialog/ButtonResume");
			Assert.Null(GameRun.Find("PauseDialog"));
			Assert.Equal(1f, Time.timeScale);

			// Forfeit asks first: No keeps the mission paused, Yes ends it.
			HUDPlay.Tap("ButtonPause");
			GameRun.Tap("PauseDialog/ButtonExit");
			GameRun.Tap("StandardDialog/YesNoGroup/ButtonNo");
			Assert.NotNull(GameRun.Find("PauseDialog/ButtonExit"));
			Assert.True(GameplayController.isGameplayActive);
			GameRun.Tap("PauseDialog/ButtonExit");
			GameRun.Tap("StandardDialog/YesNoGroup/ButtonYes");
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			Assert.Equal(Zenmetor.ContractKiller3.GameplayController.ObjectiveResult.Forfeit, Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective.Result);
			CloseResultAndReturn();

			GameRun.Start();
			Assert.False(Env.play.rules.IsMissionCompleted("m_001"));
			Assert.Equal(start.sc + reward.sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(start.xp + reward.xp, Env.play.rules.gameState.PlayerData.Experience);
		}

		// The reference the server sent last (the cached one) has mission 3 need the heavy weapon, which the player lacks.
		[Fact]
		public void MapShowsOnlyTheMissionsOpenToThePlayerAndAWeaponLockForAMissingWeapon()
		{
			StartPlayerWith(state => File.WriteAllText(Path.Combine(Application.persistentDataPath, "reference.xml"), ((TextAsset)Resources.Load("Config/reference")).text.Replace("weapon_required=\"Sniper\"", "weapon_required=\"Heavy\"")), "m_001", "m_002");

			PVECampaignScreen screen = OpenMap();
			MissionNodePlate[] plates = screen.GetComponentsInChildren<MissionNodePlate>();
			Assert.Equal(new[] { "m_003" }, plates.SelectMany(p => p.Missions).Select(m => m.id).ToArray());
			MissionIcon icon = plates[0].GetComponentInChildren<MissionIcon>();
			Assert.True(icon.WeaponTypeLabel.gameObject.activeInHierarchy);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_HEAVY_ICON"), icon.WeaponTypeLabel.nonLocalizedText);
			GameRun.Tap(Plate(screen, "m_003"));
			CampaignScreenSidePanelWeaponLock weaponLock = Assert.IsType<CampaignScreenSidePanelWeaponLock>(SidePanel(screen));
			Assert.False(weaponLock.MaxPowerLabel.gameObject.activeInHierarchy);

			GameRun.Tap("ButtonPlay");
			GameRun.RunFrames(5);
			Assert.Equal((int)Level.MenuLevel, Application.loadedLevel);
			GameRun.Tap("CampaignScreenSidePanelWeaponLock/StoreButton");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is StoreScreen);
			string heavies = Env.play.GetStoreCategoryForWeaponType(WeaponType.Heavy).id;
			BaseItemPlate[] shown = ScreensManager.Instance.GetCurrentScreen().GetComponentsInChildren<BaseItemPlate>();
			Assert.NotEmpty(shown);
			Assert.All(shown, p => Assert.Equal(heavies, p.Item.Get_category_id()));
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
			Assert.True(Env.play.rules.IsMissionLockedByTimer("m_007", Env.serverTime.UtcNow));
			GameRun.Tap(Plate(screen, "m_007"));
			Assert.IsType<CampaignScreenSidePanelTimer>(SidePanel(screen));
			GameRun.Tap("CampaignScreenSidePanelTimerReset/BuyButtonPlace/StoreButtonBuy");
			GameRun.RunFrames(2);
			Assert.IsType<CampaignScreenSidePanelBriefing>(SidePanel(screen));

			GameRun.Start();
			StoreItemRef unlock = Env.play.reference.Get<StoreItemRef>("si_set_airfield");
			Assert.Equal(hc - Env.play.rules.GetPrice(unlock, CountableItem.Type.hc), Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.False(Env.play.rules.IsMissionLockedByTimer("m_007", Env.serverTime.UtcNow));
			Assert.False(Env.play.rules.IsMissionLockedByTimer("m_006", Env.serverTime.UtcNow));
		}

		private static T Element<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go.AddComponent<T>();
		}

		[Fact]
		public void ScriptedSequenceInARoomPollsItsConditionsThenFiresItsActionsInOrderAndAfterTheirDelay()
		{
			GameRun.StartSavedPlayer();
			PlayMission("m_001");
			Room room = PlayerController.Protagonist.roomBehaviour.CurrentRoom;
			SS.Environment environment = room.GetComponent<SS.Environment>();

			GameObject holder = new GameObject("Scripted");
			holder.SetActive(false);
			holder.transform.parent = room.transform;
			SS.Sequence sequence = Element<SS.Sequence>(holder.transform, "Sequence");
			SS.Condition_And and = Element<SS.Condition_And>(sequence.transform, "And");
			SS.Condition_Var phase = Element<SS.Condition_Var>(and.transform, "Phase");
			phase.Name = "phase";
			phase.Value = "2";
			SS.Condition_UnitsCountOnFrontline front = Element<SS.Condition_UnitsCountOnFrontline>(and.transform, "FrontlineEmpty");
			front.Frontline = 0;
			front.Operator = SS.Condition_UnitsCount.OperatorType.Equal;
			front.UnitsCount = 0;
			SS.Condition_Or or = Element<SS.Condition_Or>(sequence.transform, "Or");
			SS.Condition_UnitsCount many = Element<SS.Condition_UnitsCount>(or.transform, "Many");
			many.Operator = SS.Condition_UnitsCount.OperatorType.Greater;
			many.UnitsCount = 5;
			SS.Condition_Var notDone = Element<SS.Condition_Var>(or.transform, "NotDone");
			notDone.Name = "result";
			notDone.Operator = SS.Condition_Var.OperatorType.NotEqual;
			notDone.Value = "fired";
			SS.Action_Var fired = Element<SS.Action_Var>(sequence.transform, "Fired");
			fired.Name = "result";
			fired.Value = "fired";
			SS.Action_Delayed delayed = Element<SS.Action_Delayed>(sequence.transform, "Delayed");
			delayed.Delay = 1f;
			SS.Action_Var later = Element<SS.Action_Var>(delayed.transform, "Later");
			later.Name = "result";
			later.Value = "delayed";
			holder.SetActive(true);

			GameRun.RunFrames(3);
			Assert.Null(environment.GetVar("result"));
			environment.SetVar("phase", "2");
			GameRun.RunFrames(3);
			Assert.Null(environment.GetVar("result"));

			// From the left cover the guard of frontline 0 is the nearest: the player fires at it until the sequence fires.
			HUDPlay.Tap("ButtonCoverLeft");
			GameRun.RunUntil(() => !PlayerController.IsPlayerMoving());
			Unit onFront = room.UnitController.Units.First(u => ((EnemySpawnNode)u.placingBehaviour.CurrentNode).Frontline == 0);
			HUDPlay.FireUntil(() => environment.GetVar("result") != null);
			Assert.True(onFront.IsDead);
			Assert.Equal(2, room.UnitController.Units.Count);
			Assert.Equal("fired", environment.GetVar("result"));
			Assert.False(sequence.gameObject.activeSelf);
			GameRun.RunFrames(15);
			Assert.Equal("fired", environment.GetVar("result"));
			GameRun.RunFrames(30);
			Assert.Equal("delayed", environment.GetVar("result"));
			Assert.True(GameplayController.isGameplayActive);
			KillRoom();
			CloseResultAndReturn();
		}

		[Fact]
		public void EnemiesAreSpawnedByClassAtTheMissionsEnemyLevelWithTheBossOfTheMission()
		{
			GameRun.StartSavedPlayer();
			MissionRef mission = Env.play.reference.Get<MissionRef>("m_004");
			PrototypeGame.Mission = MissionDescriptor.CreatePVE(mission);
			GameObject go = new GameObject("Room");
			go.SetActive(false);
			SS.Action_SpawnEnemiesByTypeOnNodes spawn = Element<SS.Action_SpawnEnemiesByTypeOnNodes>(go.transform, "Spawn");
			spawn.SpawnRecords.Add(new SS.Action_SpawnEnemiesByType.EnemySpawnRecord { EnemyClass = "guard_assault", Count = 20 });
			spawn.SpawnRecords.Add(new SS.Action_SpawnEnemiesByType.EnemySpawnRecord { EnemyClass = "guard_sniper", Count = 20 });
			spawn.SpawnRecords.Add(new SS.Action_SpawnEnemiesByType.EnemySpawnRecord { EnemyClass = "boss", Count = 1 });
			spawn.Init();

			List<DefensiveUnitRef> ids = spawn.GetEnemyTypes().Select(id => Env.play.reference.Get<DefensiveUnitRef>(id)).ToList();
			Assert.Equal(41, ids.Count);
			Assert.All(ids.Take(20), u => Assert.True(u.enemyClass == "guard_assault" && u.level >= mission.enemies_level_min && u.level <= mission.enemies_level_max));
			// No sniper of level 3: the closest lower level or the first of the class.
			Assert.All(ids.Skip(20).Take(20), u => Assert.True(u.enemyClass == "guard_sniper" && u.level <= 2));
			Assert.Equal(mission.boss_minds[0], ids[40].id);
			PrototypeGame.Mission = null;
		}

		[Fact]
		public void DuelRoomsHaveTheDoorLocksOfTheBaseTierAndClearOnlyOnceTheLocksAreDestroyed()
		{
			GameRun.StartSavedPlayer();
			RoomWaveSet set = Env.play.reference.Get<BaseRoomSetRef>("brs_t1_a").roomSets[0];
			MissionDescriptor tier1 = MissionDescriptor.CreatePVP(new BaseDescriptor("brs_t1_a", "base_units_01", new List<BaseUpgradeRef>()), new List<string>(), new List<string>(), false);
			MissionDescriptor tier2 = MissionDescriptor.CreatePVP(new BaseDescriptor("brs_t1_a", "base_units_01", new List<BaseUpgradeRef> { Env.play.reference.Get<BaseUpgradeRef>("bu_tier_1") }), new List<string>(), new List<string>(), false);
			Assert.Equal(1, tier1.BaseUpgradeTier);
			Assert.Equal(2, tier2.BaseUpgradeTier);

			PrototypeGame.Mission = tier1;
			Room room1 = RoomBuilder.Create(set, false, tier1, new GameObject("Level1", typeof(SS.Environment)).transform);
			PrototypeGame.Mission = tier2;
			Room room2 = RoomBuilder.Create(set, false, tier2, new GameObject("Level2", typeof(SS.Environment)).transform);
			Assert.Single(room1.DoorLocksController.DoorLocks);
			Assert.Equal(2, room2.DoorLocksController.DoorLocks.Count);
			ExplosiveObjectRef lockRef = Env.play.reference.Get<ExplosiveObjectRef>("door_lock_lvl2");
			Assert.All(room2.DoorLocksController.DoorLocks, l => Assert.Equal(lockRef.health, l.GetComponent<ExplosiveDestructible>().maxHP));

			room2.gameObject.SetActive(true);
			GameRun.RunFrames(2);
			Assert.All(room2.DoorLocksController.DoorLocks, l => Assert.True(l.GetComponent<ExplosiveDestructible>().enabled));
			foreach (Unit unit in room2.UnitController.Units.ToArray())
			{
				unit.Kill(null, null);
			}
			GameRun.RunFrames(2);
			Assert.False(room2.IsCleared);
			foreach (DoorLock doorLock in room2.DoorLocksController.DoorLocks.ToArray())
			{
				ExplosiveDestructible lockHealth = doorLock.GetComponent<ExplosiveDestructible>();
				lockHealth.Damage(null, new DamageDescription(lockHealth.maxHP), null);
			}
			GameRun.RunFrames(3);
			Assert.True(room2.DoorLocksController.AllLocksDestroyed);
			Assert.True(room2.IsCleared);
			Object.Destroy(room1.transform.parent.gameObject);
			Object.Destroy(room2.transform.parent.gameObject);
			PrototypeGame.Mission = null;
		}

		private static Objective CurrentObjective
		{
			get { return Zenmetor.ContractKiller3.GameplayController.ObjectiveController.Objective; }
		}

		[Fact]
		public void WinningAMissionPastALevelsExperienceGivesTheLevelRewardAfterTheResult()
		{
			StartPlayerWith(state => state.PlayerData.Experience = 50);
			Inventory start = new Inventory(Env.play.rules.gameState);
			RewardRef win = Env.play.reference.Get<RewardRef>("rw_story_win");
			RewardRef level = Env.play.reference.Get<RewardRef>("rw_level_2");

			PlayMission("m_001");
			KillRoom();
			GameRun.RunUntil(() => GameRun.Find("ResultDialog/LeaveButton") != null);
			Assert.Equal(2, Env.play.rules.GetPlayerLevel());
			Assert.Null(GameRun.Find("LevelUpDialog"));
			GameRun.Tap("ResultDialog/LeaveButton");
			GameRun.RunUntil(() => GameRun.Find("LevelUpDialog/ButtonOK") != null);
			GameRun.Tap("LevelUpDialog/ButtonOK");
			GameRun.RunUntil(() => Application.loadedLevel == (int)Level.MenuLevel && ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is PVECampaignScreen);

			GameRun.Start();
			Assert.Equal(start.sc + win.sc + level.sc, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(start.hc + win.hc + level.hc, Env.play.rules.gameState.Inventory.HardCurrency);
			Assert.Equal(start.xp + win.xp, Env.play.rules.gameState.PlayerData.Experience);
		}

		// The boss mission: the heavy weapon that its second room allows is given too; the first room cleared by fire, the
		// player goes to the next, takes the heavy weapon and fires from the left cover (where the boss stands) until it dies.
		[Fact]
		public void BossMissionGoesThroughItsRoomsAndIsWonWhenTheBossDiesWithItsGuardsAlive()
		{
			StartPlayerWith(state =>
			{
				state.Inventory.AddWeapon("w_heavy_01");
				state.Inventory.EquipWeapon("w_heavy_01");
			}, "m_001", "m_002", "m_003");
			MissionRef mission = Env.play.reference.Get<MissionRef>("m_004");

			PlayMission("m_004");
			Assert.Equal(mission.room_wave_sets[0].Room, PlayerController.Protagonist.roomBehaviour.CurrentRoom.name);
			Assert.Equal(new[] { WeaponType.Assault, WeaponType.Heavy }, PlayerController.WeaponController.Weapons.Select(w => w.type).ToArray());
			KillRoom();
			GameRun.RunUntil(() => PlayerController.Protagonist.roomBehaviour.CurrentRoom.name == mission.room_wave_sets[1].Room && PlayerController.Protagonist.roomBehaviour.CurrentRoom.UnitController.Units.Count > 0);
			Room last = PlayerController.Protagonist.roomBehaviour.CurrentRoom;
			Unit boss = last.UnitController.Units.Single(u => u.enemyClass == Objective.BOSS_CLASS);
			Assert.Equal(mission.boss_minds[0], boss.name);
			HUDPlay.Tap("ButtonSwitchWeapon");
			Assert.Equal(WeaponType.Heavy, PlayerController.WeaponController.CurrentWeapon.type);
			HUDPlay.Tap("ButtonCoverLeft");
			HUDPlay.FireUntil(() => !GameplayController.isGameplayActive);
			Assert.True(boss.IsDead);
			Assert.True(CurrentObjective.Completed);
			Assert.NotEmpty(last.UnitController.Units);
			CloseResultAndReturn();

			Assert.True(Env.play.rules.IsMissionCompleted("m_004"));
		}

		// In the bomb mission the cleared room shows the bomb in front of the player; a touch beside it plants nothing, a
		// touch on it plants it and wins.
		[Fact]
		public void BombMissionIsWonOnceItsBombIsPlantedNotByClearingItsRooms()
		{
			StartPlayerWith(null, "m_001", "m_002", "m_003", "m_006");

			PlayMission("m_007");
			KillRoom();
			GameRun.RunFrames(5);
			Assert.True(GameplayController.isGameplayActive);
			HUDPlay.TapScreen(new Vector2(Screen.width * 0.9f, Screen.height * 0.9f));
			GameRun.RunFrames(5);
			Assert.True(GameplayController.isGameplayActive);
			HUDPlay.TapScreen(new Vector2(Screen.width / 2, Screen.height / 2));
			GameRun.RunUntil(() => !GameplayController.isGameplayActive);
			Assert.Equal(1, ((ObjectivePlantBomb)CurrentObjective).BombsPlanted);
			CloseResultAndReturn();

			Assert.True(Env.play.rules.IsMissionCompleted("m_007"));
		}

		// A player who does not fire is shot dead by the guards; one who clears the bomb room and plants nothing runs out
		// of time. Both lose with the loss reward.
		[Fact]
		public void MissionIsLostWhenThePlayerIsShotDeadAndWhenItsTimeRunsOut()
		{
			StartPlayerWith(null, "m_001", "m_002", "m_003", "m_006");
			Inventory start = new Inventory(Env.play.rules.gameState);
			RewardRef lose = Env.play.reference.Get<RewardRef>("rw_trial_lose");

			PlayMission("m_007");
			Protagonist player = PlayerController.Protagonist;
			GameRun.RunUntil(() => player.hp < player.maxHP);
			Assert.True(GameplayController.isGameplayActive);
			GameRun.RunUntil(() => !GameplayController.isGameplayActive, 3000);
			Assert.True(player.IsDead);
			Assert.Equal(Zenmetor.ContractKiller3.GameplayController.ObjectiveResult.PlayerDied, CurrentObjective.Result);
			CloseResultAndReturn();
			Assert.Equal(start.sc + lose.sc, Env.play.rules.gameState.Inventory.SoftCurrency);

			PlayMission("m_007");
			KillRoom();
			GameRun.RunFrames(30 * (Env.play.reference.Get<MissionRef>("m_007").time - 10));
			Assert.True(GameplayController.isGameplayActive);
			GameRun.RunUntil(() => !GameplayController.isGameplayActive, 400);
			Assert.Equal(Zenmetor.ContractKiller3.GameplayController.ObjectiveResult.TimerExpired, CurrentObjective.Result);
			CloseResultAndReturn();
			Assert.False(Env.play.rules.IsMissionCompleted("m_007"));
		}

		// A shot at a guard takes the weapon's damage from it and shows its health plate on the HUD until it dies.
		[Fact]
		public void ShotEnemyLosesTheWeaponsDamageAndShowsItsHealthPlateUntilItDies()
		{
			GameRun.StartSavedPlayer();
			PlayMission("m_001");
			Unit guard = PlayerController.GetFacedEnemy();
			PlayerWeaponRef weapon = PlayerController.WeaponController.CurrentWeapon.Ref;
			System.Func<int> shown = () => Object.FindObjectsOfType<Zenmetor.ContractKiller3.HUD.UnitPlate>().Length;
			Assert.Equal(0, shown());

			HUDPlay.Tap("ButtonFire");
			Assert.Equal(guard.maxHP - weapon.damage_value * weapon.human_multiplier, guard.hp);
			Assert.Equal(1, shown());
			HUDPlay.FireUntil(() => guard.IsDead);
			Assert.Equal(0, shown());

			KillRoom();
			CloseResultAndReturn();
		}

		private static T HUDElement<T>() where T : Component
		{
			return GameRun.Find("HUD").GetComponentsInChildren<T>(true).Single();
		}

		// With two weapons the switch button shows and a tap on it takes the other one in hand; no scope, no zoom button.
		[Fact]
		public void HUDWeaponWidgetsFollowTheWeaponsOfTheMission()
		{
			StartPlayerWith(state =>
			{
				state.Inventory.AddWeapon("w_heavy_01");
				state.Inventory.EquipWeapon("w_heavy_01");
			}, "m_001", "m_002", "m_003", "m_004");
			PlayMission("m_005");
			GameRun.RunFrames(2);
			Assert.Equal(new[] { WeaponType.Assault, WeaponType.Heavy }, PlayerController.WeaponController.Weapons.Select(w => w.type).ToArray());
			Assert.Equal(WeaponType.Assault, PlayerController.WeaponController.CurrentWeapon.type);
			Assert.True(HUDElement<WeaponSwitchButtonVisibility>().Visible);
			Assert.False(HUDElement<ZoomButtonController>().gameObject.activeSelf);

			HUDPlay.Tap("ButtonSwitchWeapon");
			Assert.Equal(WeaponType.Heavy, PlayerController.WeaponController.CurrentWeapon.type);
			KillRoom();
			CloseResultAndReturn();
		}

		// A medkit heals the player by its health and a sticky grenade blows up the enemy he faces: each takes one from
		// the inventory, which the mission's end keeps.
		[Fact]
		public void MedkitAndStickyGrenadeEachTakeOneFromTheInventoryToHealAndToBlowUpTheFacedEnemy()
		{
			StartPlayerWith(state => state.Inventory.AddCountableItem(CountableItem.Type.sticky_grenade, 2));
			int medkits = Env.play.rules.GetAmount(CountableItem.Type.medkit);
			PlayMission("m_001");
			Protagonist player = PlayerController.Protagonist;
			GameRun.RunUntil(() => player.hp < player.maxHP - 10);
			float hp = player.hp;
			HUDPlay.Tap("ButtonMedkit");
			Assert.Equal(System.Math.Min(player.maxHP, hp + Env.play.reference.Get<MedkitRef>("medkit").health), player.hp);
			Assert.Equal(medkits - 1, Env.play.rules.GetAmount(CountableItem.Type.medkit));

			Room room = player.roomBehaviour.CurrentRoom;
			Unit faced = PlayerController.GetFacedEnemy();
			HUDPlay.Tap("ButtonSticky");
			Assert.True(faced.IsDead);
			Assert.Equal(2, room.UnitController.Units.Count);
			KillRoom();
			CloseResultAndReturn();

			GameRun.Start();
			Assert.Equal(medkits - 1, Env.play.rules.GetAmount(CountableItem.Type.medkit));
			Assert.Equal(1, Env.play.rules.GetAmount(CountableItem.Type.sticky_grenade));
		}

		private class Inventory
		{
			public int sc;
			public int hc;
			public int tc;
			public int xp;

			public Inventory(GameState state)
			{
				sc = state.Inventory.SoftCurrency;
				hc = state.Inventory.HardCurrency;
				tc = state.Inventory.ThirdCurrency;
				xp = state.PlayerData.Experience;
			}
		}
	}
}
