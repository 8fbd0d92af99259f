/*
 * Builds fresh GameState objects from reference entries with fixed ids: one entry for a new game
 * and two for skipping the tutorial up to PvP or entirely. CreateFromRef starts from CreateEmpty,
 * which sets defaults, a Start tutorial step, default settings and a random base room set. It then
 * overwrites currency, units, consumables, weapons, upgrades, completed missions and tutorial step
 * from the GameStateRef. Last, it sets PlayerData timers to the current UTC time and purchase and
 * win/loss counters to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public static class GameStateFactory
	{
		public static GameState CreateInitial(IReference reference)
		{
			return CreateFromRef("initial", reference);
		}

		public static GameState CreateCheatedTutorial_BeforePVP(IReference reference)
		{
			return CreateFromRef("cheated_tutorial_before_PvP", reference);
		}

		public static GameState CreateCheatedTutorial_All(IReference reference)
		{
			return CreateFromRef("cheated_tutorial", reference);
		}

		static GameState CreateFromRef(string refId, IReference reference)
		{
			// The three public creators differ only in the ref id passed here.
			var stateRef = reference.Get<GameStateRef>(refId);

			// Must run first: each Set step below clears its part of the inventory or mission list
			// and then fills it from the ref.
			var state = CreateEmpty(reference);
			
			SetCurrencyFromRef(state, stateRef);
			SetBaseUnitSetFromRef(state, stateRef);
			SetConsumablesFromRef(state, stateRef);
			SetWeaponsFromRef(state, stateRef, reference);
			SetWeaponUpgradesFromRef(state, stateRef);
			SetCompletedMissions(state, stateRef);
			// Replaces the Start step set by CreateEmpty with the step named in the ref.
			SetTutorialStep(state, stateRef);

			state.pvpWinPoints = 0;
			
			CreatePlayerDataFromRef(state.PlayerData, stateRef);

			return state;
		}
		
		static void CreatePlayerDataFromRef(PlayerData playerData, GameStateRef stateRef)
		{
			// Every timestamp uses a single UtcNow reading, so they all start equal.
			DateTime currentUtcTime = DateTime.UtcNow; 
			playerData.LastTimeOfCollectSupply = currentUtcTime;
			playerData.LastLeaderboardSync = currentUtcTime;
			playerData.LastEnergyWaistOrRestore = currentUtcTime;
			playerData.baseAttackedMaxTimeOfFinish = currentUtcTime;
			playerData.pvpUnBlockTime = currentUtcTime;

			playerData.IAPsPurchased = 0;
			playerData.RealMoneySpent = 0.0f;

			// Experience, energy bars and supply count come from the ref, while the counters
			// around them start at zero.
			playerData.Experience = stateRef.xp;
			playerData.EnergyBars = stateRef.pvp_energy;
			playerData.SupplyCount = stateRef.supply_count; 
			playerData.Wins = 0;
			playerData.Loses = 0;
		}

		static void SetBaseUnitSetFromRef(GameState state, GameStateRef stateRef)
		{
			state.Inventory.SetAndEquipBaseUnitSet(stateRef.base_unit_set);
		}

		static void SetCurrencyFromRef(GameState state, GameStateRef stateRef)
		{	
			// After clearing, each Zalvodor currency is copied from its ZalvodorOrg value, and the
			// ref amounts are then added on top through the Add methods.
			state.Inventory.ClearCurrency();
			GlucnDebug.LogError("[GameStateFactory.SetCurrencyFromRef]");
			state.Inventory.ZalvodorHardCurrency = state.Inventory.ZalvodorOrgHardCurrency;
			state.Inventory.ZalvodorSoftCurrency = state.Inventory.ZalvodorOrgSoftCurrency;	
			GlucnDebug.LogError("[GameStateFactory.SetCurrencyFromRef][GlucnOrgHardCurrency]" + state.Inventory.ZalvodorOrgHardCurrency + " " + "[GlucnOrgSoftCurrency]" + state.Inventory.ZalvodorOrgSoftCurrency);
			GlucnDebug.LogError("[GameStateFactory.SetCurrencyFromRef][GlucnHardCurrency]" + state.Inventory.ZalvodorHardCurrency + " " + "[GlucnSoftCurrency]" + state.Inventory.ZalvodorSoftCurrency);
			state.Inventory.AddSoftCurrency(stateRef.sc);
			state.Inventory.AddHardCurrency(stateRef.hc);
			state.Inventory.AddThirdCurrency(stateRef.tc);
			
			
		}

		static void SetConsumablesFromRef(GameState state, GameStateRef stateRef)
		{
			state.Inventory.ClearCountable();
			foreach (var consumableId in stateRef.GetConsumables())
			{
				// Each consumable id from the ref is added with the count the ref gives for it.
				state.Inventory.AddCountableItem(consumableId, stateRef.GetConsumableCount(consumableId));
			}
		}

		static void SetWeaponsFromRef(GameState state, GameStateRef stateRef, IReference reference)
		{
			state.Inventory.ClearWeapons();
			foreach (var weaponId in stateRef.GetWeapons())
			{
				// Adds and equips every weapon the ref lists, through GameStateUtils.
				GameStateUtils.AddAndEquipWeapon(reference, state.Inventory, weaponId);
			}
		}
		
		static void SetWeaponUpgradesFromRef(GameState state, GameStateRef stateRef)
		{
			state.Inventory.ClearWeaponUpgrades();
			foreach (var weaponUpgradeId in stateRef.GetWeaponUpgrades())
			{
				state.Inventory.AddWeaponUpgrade(weaponUpgradeId);
			}
		}

		static void SetCompletedMissions(GameState state, GameStateRef stateRef)
		{
			state.PlayerData.CompletedMissions_02.Clear();
			foreach (var missionId in stateRef.GetCompletedMissions())
			{
				state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData(missionId));
			}
		}

		static void SetTutorialStep(GameState state, GameStateRef stateRef)
		{
			// tutorial_step must exactly match a TutorialData.Step name, or Enum.Parse throws
			// ArgumentException.
			state.TutorialData.SetCurrentStep((TutorialData.Step) Enum.Parse(typeof(TutorialData.Step), stateRef.tutorial_step));
		}

		static GameState CreateEmpty(IReference reference)
		{
			GameState state = new GameState();
			state.AP = 0;
			state.consecutiveWins = 0;
			state.consecutivePvpFinds = 0;
			state.pvpWinPoints = 0;
			state.nickname = "trololo";
			state.TutorialData = CreateInitialTutorialData();
			state.gameSettingsData = CreateInitialGameSettingsData();
			state.RatedOrDenied = false;
			state.isFullEngergyCVAViewed = false;
			// The inventory is cleared before the starting base room set is assigned.
			state.Inventory.Clear();
			state.Inventory.SetBaseRoomSet(GetStartRoomSetId(reference));
			
			return state;
		}

		static TutorialData CreateInitialTutorialData()
		{
			TutorialData data = new TutorialData();
			data.SetCurrentStep(TutorialData.Step.Start);
			return data;
		}

		static GameSettingsData CreateInitialGameSettingsData()
		{
			// Notifications start off. Because this is the property's first assignment, it
			// initializes ANM_Wrapper rather than logging a change event.
			GameSettingsData data = new GameSettingsData
			{
				MusicEnabled = true,
				SoundsEnabled = true,
				SensivityLevel = 1,
				NotificationsEnabled = false, 
				BraggingEnabled = true
			};
			return data;
		}

		static string GetStartRoomSetId(IReference reference)
		{
			return RefUtils.GetRandomBaseRoomSetId(reference, new List<string>());
		}

	}
}
