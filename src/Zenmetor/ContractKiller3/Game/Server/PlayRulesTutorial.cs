/*
 * Advances the tutorial and applies side effects tied to particular steps. SetStep looks the step
 * up in TutorialStepActions, runs any matching action, then records the step. The actions either
 * give the player a tutorial weapon, weapon upgrade or base upgrade, charging currency through
 * PlayRules, or replace the whole game state with a cheated one from GameStateFactory. Item ids
 * come from string parameters in the reference data, read by the getters below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Plugins.AStats;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public static class PlayRulesTutorial
	{
		/// <summary>
		/// Only these steps have side effects; any other step is simply recorded.
		/// </summary>
		static readonly Dictionary<TutorialData.Step, Action<PlayRules>> TutorialStepActions = new Dictionary<TutorialData.Step, Action<PlayRules>>
		{
			{TutorialData.Step.After_Mission_001_WithAssault, After_Mission_001_WithAssault},
			{TutorialData.Step.After_Mission_003_WithUpgrade, After_Mission_003_WithUpgrade},
			{TutorialData.Step.BaseWithUpgrade, BaseWithUpgrade},
			{TutorialData.Step.Cheat_BeforePVP, Cheat_BeforePVP},
			{TutorialData.Step.Cheat_All, Cheat_All}
		};

		const string ASSAULT_WEAPON_PARAM_ID = "tutorial_assault_id";
		const string HEAVY_WEAPON_PARAM_ID = "tutorial_heavy_id";
		const string TESLA_WEAPON_PARAM_ID = "tutorial_tesla_id";
		const string WEAPON_UPGRADE_PARAM_ID = "tutorial_weapon_upgrade";
		const string BASE_UPGRADE_PARAM_ID = "tutorial_base_upgrade";

		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Tutorial.PlayRulesTutorial");
			}
		}

		/// <summary>
		/// The action runs before the step is stored. For the cheat steps this means the step is
		/// written into whatever state AssignGameState leaves in rules.gameState.
		/// </summary>
		public static void SetStep(PlayRules rules, TutorialData.Step tutorialStep)
		{
			Action<PlayRules> action;
			if (TutorialStepActions.TryGetValue(tutorialStep, out action))
			{
				action(rules);
			}
			rules.gameState.TutorialData.SetCurrentStep(tutorialStep);
		}

		/// <summary>
		/// Each getter reads a reference parameter by its constant key.
		/// </summary>
		public static string GetAssaultWeaponId(IReference reference)
		{
			return RefUtils.GetString(reference, ASSAULT_WEAPON_PARAM_ID);
		}

		public static string GetHeavyWeaponId(IReference reference)
		{
			return RefUtils.GetString(reference, HEAVY_WEAPON_PARAM_ID);
		}

		public static string GetTeslaWeaponId(IReference reference)
		{
			return RefUtils.GetString(reference, TESLA_WEAPON_PARAM_ID);
		}

		public static string GetWeaponUpgrade(IReference reference)
		{
			return RefUtils.GetString(reference, WEAPON_UPGRADE_PARAM_ID);
		}

		public static WeaponUpgradeRef GetWeaponUpgradeRef(IReference reference)
		{
			return reference.Get<WeaponUpgradeRef>(GetWeaponUpgrade(reference));
		}

		public static string GetBaseUpgrade(IReference reference)
		{
			return RefUtils.GetString(reference, BASE_UPGRADE_PARAM_ID);
		}

		public static BaseUpgradeRef GetBaseUpgradeRef(IReference reference)
		{
			return reference.Get<BaseUpgradeRef>(GetBaseUpgrade(reference));
		}

		static void After_Mission_001_WithAssault(PlayRules rules)
		{
			var assaultWeaponId = PlayRulesTutorial.GetAssaultWeaponId(rules.reference);
			BuyWeapon(rules, assaultWeaponId);
		}


		static void After_Mission_003_WithUpgrade(PlayRules rules)
		{
			var tutorialUpgradeRef = GetWeaponUpgradeRef(rules.reference);
			BuyWeaponUpgradeForSC(rules, tutorialUpgradeRef);
		}

		static void BaseWithUpgrade(PlayRules rules)
		{
			
			var tutorialUpgradeRef = GetBaseUpgradeRef(rules.reference);
			BuyBaseUpgradeForTC(rules, tutorialUpgradeRef);
		}

		static void Cheat_BeforePVP(PlayRules rules)
		{
			rules.AssignGameState(GameStateFactory.CreateCheatedTutorial_BeforePVP(rules.reference));
		}

		static void Cheat_All(PlayRules rules)
		{
			rules.AssignGameState(GameStateFactory.CreateCheatedTutorial_All(rules.reference));
		}

		static void AddWeapon(PlayRules rules, string weaponId)
		{
			rules.gameState.Inventory.AddWeapon(weaponId);
			rules.gameState.Inventory.EquipWeapon(weaponId);
		}

		/// <summary>
		/// Finds the store entry whose item_id matches the weapon, charges its soft currency price,
		/// then adds and equips the weapon.
		/// </summary>
		static void BuyWeapon(PlayRules rules, string weaponId)
		{
			var storeItem = rules.reference.GetAll<StoreItemRef>().Find(item => item.item_id == weaponId);
			int price = rules.GetPrice(storeItem, CountableItem.Type.sc);
			rules.ConsumeCurrency(storeItem, CountableItem.Type.sc, price, true);
			AddWeapon(rules, weaponId);
		}

		/// <summary>
		/// Charges at most the player's current soft currency, so a player without enough money
		/// still receives the upgrade.
		/// </summary>
		static void BuyWeaponUpgradeForSC(PlayRules rules, UpgradeRef upgrade)
		{
			int playerMoney = rules.gameState.Inventory.SoftCurrency;
			ConsumeCurrency(rules, upgrade, CountableItem.Type.sc, playerMoney);
			rules.gameState.Inventory.AddWeaponUpgrade(upgrade.id);
		}

		/// <summary>
		/// Works like the weapon upgrade purchase, but charges third currency and grants a base
		/// upgrade.
		/// </summary>
		static void BuyBaseUpgradeForTC(PlayRules rules, UpgradeRef upgrade)
		{
			int playerMoney = rules.gameState.Inventory.ThirdCurrency;
			ConsumeCurrency(rules, upgrade, CountableItem.Type.tc, playerMoney);
			rules.gameState.Inventory.AddBaseUpgrade(upgrade.id);
		}

		/// <summary>
		/// Caps the charge at playerMoney. For example, a price of 500 with 300 held consumes 300,
		/// while a price of 200 with 300 held consumes 200.
		/// </summary>
		static void ConsumeCurrency(PlayRules rules, UpgradeRef upgrade, CountableItem.Type currency, int playerMoney)
		{
			var item = rules.GetStoreItemOf(upgrade.id);
			int price = rules.GetPrice(item, currency);
			if (price > playerMoney)
			{
				price = playerMoney;
			}
			rules.ConsumeCurrency(item, currency, price, true);
		}
		
		/// <summary>
		/// Records as completed the mission whose id is stored in the reference parameter named by
		/// tutorialMissionParamId.
		/// </summary>
		static void CompleteMission(PlayRules rules, string tutorialMissionParamId)
		{
			string completedMissionId = RefUtils.GetString(rules.reference, tutorialMissionParamId);
			rules.gameState.PlayerData.CompletedMissions_02.Add(new CompletedMissionData(completedMissionId));
		}


	}
}
