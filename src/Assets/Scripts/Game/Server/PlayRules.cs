/*
 * Applies the game's rules to one mutable GameState, reading fixed definitions (store items,
 * levels, missions, rewards, conversions, settings by key) through IReference. It covers buying
 * and granting items, currency gain and spending with conversion into hard currency, experience
 * and level-ups, mission availability and completion, PvP duels and events, time-based energy and
 * supply regeneration, and timed entries kept in WatchdogItems. Many flows chain into each other:
 * finishing a mission or duel calls GiveReward, which calls AddCurrency and AddExperience, and a
 * level-up calls GiveReward again. Affordability checks (CanBeBought, HasEnoughCurrency) are
 * separate methods from the ones that charge or grant. Time-dependent methods take the current
 * time as an argument, and several changes are reported to the callback receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class PlayRules
	{
		/// <summary>
		/// Nested singleton logger; its constructor only sets the logger name.
		/// </summary>
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("GlobalLogger.PlayRules");
			}
		}
		/// <summary>
		/// Told about equips, added weapons and countables, currency changes and new watchdog
		/// entries.
		/// </summary>
		private IPlayRulesCallbackReceiver _callbackReceiver;
		/// <summary>
		/// Every rule reads and writes this object; it is replaced by AssignGameState and by the
		/// deleteSave cheat.
		/// </summary>
		public GameState gameState { get; private set; }

		/// <summary>
		/// Read-only definitions looked up by id or type.
		/// </summary>
		public IReference reference { get; private set; }

		/// <summary>
		/// The three currency properties read straight from the inventory and are what
		/// GetLackOfCurrency compares prices against.
		/// </summary>
		public int SoftCurrency
		{
			get
			{
				return gameState.Inventory.SoftCurrency;
			}
		}

		public int HardCurrency
		{
			get
			{
				return gameState.Inventory.HardCurrency;
			}
		}

		public int ThirdCurrency
		{
			get
			{
				return gameState.Inventory.ThirdCurrency;
			}
		}

		/// <summary>
		/// Goes through AssignGameState, and because gameState is still null at this point no
		/// nickname is carried over.
		/// </summary>
		public PlayRules(IReference iReference, GameState gameState, IPlayRulesCallbackReceiver callbackReceiver)
		{
			this.reference = iReference;
			this._callbackReceiver = callbackReceiver;
			AssignGameState(gameState);
		}

		/// <summary>
		/// Swaps in a new state but keeps the current nickname and nicknameChanged flag if a
		/// nickname is already set, so the incoming state's own nickname is overwritten; when the
		/// old nickname is null the incoming values stay.
		/// </summary>
		public void AssignGameState(GameState state)
		{
			string tempNickname = null;
			bool tempNicknameChanged = false;
			if (this.gameState != null)
			{
				tempNickname = this.gameState.nickname;
				tempNicknameChanged = this.gameState.nicknameChanged;
			}
			this.gameState = state;
			if (tempNickname != null)
			{
				state.nickname = tempNickname;
				state.nicknameChanged = tempNicknameChanged;
			}
		}

		/// <summary>
		/// Records the purchase count and the reference default price, then grants the linked store
		/// item with fromIap set, which only changes the currency source to IAP when the item is a
		/// currency. No in-game currency is charged here.
		/// </summary>
		public void PurchaseIAP(IAPRef iap)
		{
			float price = iap.Get_default_price();
			gameState.PlayerData.IAPsPurchased++;
			gameState.PlayerData.RealMoneySpent += price;
			StoreItemRef storeItem = reference.Get<StoreItemRef>(iap.Get_store_item_id());
			AddStoreItemGeneric(storeItem, true);
		}

		public int GetPlayerLevel()
		{
			return GetPlayerLevelRef().level_index;
		}

		public PlayerLevelRef GetPlayerLevelRef()
		{
			return GetLevelRef(this.reference, gameState.PlayerData.Experience);
		}

		public RewardRef GetLevelUpReward(int level)
		{
			return GetLevelUpReward(this.reference, level);
		}

		/// <summary>
		/// Among level rows whose threshold is at or below the experience, picks the one with the
		/// highest level_index; with thresholds 0, 100 and 250 and experience 120, the rows for 0
		/// and 100 qualify and the higher index wins. Returns null when no threshold is reached.
		/// </summary>
		private static PlayerLevelRef GetLevelRef(IReference reference, int experience)
		{
			List<PlayerLevelRef> levels = reference.GetAll<PlayerLevelRef>().FindAll((PlayerLevelRef l) => l.level_experience <= experience);
			PlayerLevelRef max = null;
			foreach (PlayerLevelRef levelRef in levels)
			{
				if ((max == null) || (levelRef.level_index > max.level_index))
				{
					max = levelRef;
				}
			}
			return max;
		}

		private static RewardRef GetLevelUpReward(IReference reference, int level)
		{
			return GetPlayerLevelRef(reference, level).level_reward;
		}

		/// <summary>
		/// Matches by level_index, not by experience; returns the first matching row or null.
		/// </summary>
		public static PlayerLevelRef GetPlayerLevelRef(IReference reference, int level)
		{
			return reference.GetAll<PlayerLevelRef>().Find((PlayerLevelRef lev) => lev.level_index == level);
		}

		/// <summary>
		/// Compares the level before and after adding experience and handles each crossed level in
		/// order, so going from level 3 to 5 logs, rewards and checks offers for 4 and then 5. A
		/// level reward's xp goes through AddExperience again; that inner call starts from the
		/// already raised level, so it only handles levels above the outer loop's target and
		/// nothing is rewarded twice. Negative experience (from the cheat) can lower the level
		/// without any effect here.
		/// </summary>
		public void AddExperience(int experience, DateTime now)
		{
			int prevPlayerLevel = GetPlayerLevel();
			gameState.PlayerData.Experience += experience;
			int playerLevel = GetPlayerLevel();
			if (playerLevel > prevPlayerLevel)
			{
				for (int i = prevPlayerLevel + 1; i <= playerLevel; i++)
				{
					Env.gameAnalytics.PROG__LEVEL_UP(i);
					RewardRef rewardRef = this.GetLevelUpReward(i);
					if (rewardRef != null)
					{
						GiveReward(rewardRef, now);
					}
					CheckForNewLimitedTimeOffersForLevel(i, now);
				}
				// Resetting the find counter also resets GetPvpFindPrice to the first price of the
				// list.
				gameState.consecutivePvpFinds = 0;
			}
		}

		public bool CanBeBought(string itemId, CountableItem.Type currency, int price, DateTime currentTime)
		{
			return CanBeBought(itemId, currency, price, false, currentTime);
		}

		/// <summary>
		/// Decides whether itemId may be bought for price in currency at currentTime. Two paths
		/// exist: a timed item paid with hard currency (an owned upgrade, or one with a running
		/// watchdog timer) is priced from the remaining time, and every other purchase must match
		/// the catalogue price exactly. Both paths then require enough balance, with or without
		/// conversion into hard currency.
		/// </summary>
		public bool CanBeBought(string itemId, CountableItem.Type currency, int price, bool allowConversion, DateTime currentTime)
		{
			StoreItemRef storeItemRef = this.reference.Get<StoreItemRef>(itemId);
			EntityRef entityRef = this.reference.Find<EntityRef>(storeItemRef.Get_item_id());
			// True only when paying hard currency for an item whose store timer is positive.
			bool isItemActivationAvailable = currency == CountableItem.Type.hc && storeItemRef.Get_timer() > 0;
			// An upgrade already owned may still pass this way and skip the addability check
			// below.
			bool isResearchableAndUnlocked = (entityRef is UpgradeRef) && isItemActivationAvailable && IsUpgradePurchaised(entityRef.id);
			// CanBeBought(item, false) skips the level check here, because the level rules for
			// each path come later.
			if (!CanBeBought(storeItemRef, false) && !isResearchableAndUnlocked)
			{
				return false;
			}
			// Hard-currency cost of the time left on the item's timer; it stays 0 when no watchdog
			// entry exists, so any positive price then passes the price check below.
			int hcExpiracyPrice = 0;
			WatchdogItem wdi = GetWatchdogItem(storeItemRef.id);
			bool isResearchableWithTimer = isResearchableAndUnlocked || (wdi != null && isItemActivationAvailable);
			if (isResearchableWithTimer && wdi != null)
			{
				// TotalSeconds is truncated by the cast, so 90.7 seconds left is priced as 90
				// seconds on the time-to-hard-currency curve; an expired timer gives a negative
				// seconds value.
				hcExpiracyPrice = (int)GetConvertedHCPrice(CountableItem.Type.time, (int)(wdi.ExpirationTime - currentTime).TotalSeconds);
			}
			int playerLevel = GetPlayerLevel();
			// Timed path only checks the hard-currency level lock of the requested currency; the
			// normal path also refuses currencies the item has no positive price in.
			if (isResearchableWithTimer)
			{
				if (hcExpiracyPrice < 0 || GetLock(storeItemRef, currency) > playerLevel)
				{
					return false;
				}
			}
			else if (IsPurchaisingLocked(storeItemRef, currency, playerLevel))
			{
				return false;
			}
			if (isResearchableWithTimer)
			{
				// The offered price may be above the remaining-time cost but not below it, and
				// must be positive.
				if (hcExpiracyPrice > price || price <= 0)
				{
					return false;
				}
			}
			else if (GetPrice(storeItemRef, currency) != price)
			{
				return false;
			}
			// allowConversion picks whether a shortage may be covered by converting hard currency.
			if (allowConversion && !HasEnoughCurrencyWithConversion(currency, price))
			{
				return false;
			}
			if (!allowConversion && !HasEnoughCurrency(currency, price))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With shouldCheckLevel, refuses only when the item is locked in every currency. An armor
		/// id already held is refused before the type-specific CanBeAdded check.
		/// </summary>
		public bool CanBeBought(StoreItemRef item, bool shouldCheckLevel)
		{
			if (shouldCheckLevel)
			{
				int playerLevel = GetPlayerLevel();
				if (IsPurchaisingLocked(item, playerLevel))
				{
					return false;
				}
			}
			string id = item.Get_item_id();
			if (gameState.Inventory.HasArmor(id))
			{
				return false;
			}
			return CanBeAdded(id);
		}

		/// <summary>
		/// Decides by the entity's type in this order; a type implementing IAlwaysAddableRef passes
		/// before any inventory check. Upgrades must be neither owned nor locked. A null entity
		/// matches no type and yields false, as does any other type.
		/// </summary>
		public bool CanBeAdded(string id)
		{
			EntityRef entityRef = reference.Find<EntityRef>(id);
			if (entityRef is IAlwaysAddableRef)
			{
				return true;
			}
			if (entityRef is WeaponRef)
			{
				return gameState.Inventory.CanWeaponBeAdded(id);
			}
			if (entityRef is BaseUnitSetRef)
			{
				return gameState.Inventory.CanBaseUnitSetBeAdded(id);
			}
			if (entityRef is UpgradeRef)
			{
				return IsUpgradeAvailable(id);
			}
			return false;
		}

		/// <summary>
		/// Locked only when sc, hc and tc are all locked; one open currency keeps the item
		/// purchasable.
		/// </summary>
		public bool IsPurchaisingLocked(StoreItemRef item, int playerLevel)
		{
			return (IsPurchaisingLocked(item, CountableItem.Type.sc, playerLevel) && IsPurchaisingLocked(item, CountableItem.Type.hc, playerLevel)) && IsPurchaisingLocked(item, CountableItem.Type.tc, playerLevel);
		}

		/// <summary>
		/// A currency is locked when the effective price is zero or below (the item is not sold for
		/// it) or the level lock is above the player's level; with both HC prices at 0, GetPrice
		/// returns 0 and HC is locked.
		/// </summary>
		public bool IsPurchaisingLocked(StoreItemRef item, CountableItem.Type currency, int playerLevel)
		{
			return (GetPrice(item, currency) <= 0) || (GetLock(item, currency) > playerLevel);
		}

		public bool HasEnoughCurrency(CountableItem.Type currency, int price)
		{
			return GetLackOfCurrency(currency, price) <= 0;
		}

		/// <summary>
		/// When short, checks whether the shortfall alone can be paid in hard currency: paying 500
		/// soft with 300 held converts only the missing 200.
		/// </summary>
		public bool HasEnoughCurrencyWithConversion(CountableItem.Type currency, int price)
		{
			if (HasEnoughCurrency(currency, price))
			{
				return true;
			}
			int lackOfCurrency = GetLackOfCurrency(currency, price);
			return CanConvertCurrency(currency, lackOfCurrency);
		}

		/// <summary>
		/// Conversion needs a row from this currency to hard currency with at least two points.
		/// </summary>
		public bool CanConvertCurrency(CountableItem.Type currency, int amount)
		{
			if (IsConversionToHCAvailable(currency, amount))
			{
				int hcPrice = GetConvertedHCPrice(currency, amount);
				return HasEnoughCurrency(CountableItem.Type.hc, hcPrice);
			}
			return false;
		}

		public bool IsConversionToHCAvailable(CountableItem.Type currency, int amount)
		{
			// The cast between the two enum types is by numeric value, so the values of the shared
			// currency members must line up.
			return IsConvertionAvailable((ConversionRef.Type)currency, ConversionRef.Type.hc, amount);
		}

		public int GetConvertedHCPrice(CountableItem.Type currency, int amount)
		{
			return GetConvertedValue((ConversionRef.Type)currency, ConversionRef.Type.hc, amount);
		}

		/// <summary>
		/// Shortfall clamped at zero: price 120 with 50 held gives 70, price 30 gives 0. Types
		/// other than the three currencies return 0, so HasEnoughCurrency reports true for them.
		/// </summary>
		public int GetLackOfCurrency(CountableItem.Type currency, int price)
		{
			int num = 0;
			switch (currency)
			{
			case CountableItem.Type.sc:
				num = price - SoftCurrency;
				break;
			case CountableItem.Type.hc:
				num = price - HardCurrency;
				break;
			case CountableItem.Type.tc:
				num = price - ThirdCurrency;
				break;
			default:
				return 0;
			}
			return (num <= 0) ? 0 : num;
		}

		/// <summary>
		/// A positive new price overrides the regular one: new 80 and regular 100 gives 80, new 0
		/// gives 100. For non-currency types the new price is int.MaxValue, which is positive and
		/// so is returned as is.
		/// </summary>
		public int GetPrice(StoreItemRef item, CountableItem.Type currency)
		{
			int num = GetNewPrice(item, currency);
			if (num > 0)
			{
				return num;
			}
			return this.GetRegularPrice(item, currency);
		}

		/// <summary>
		/// Non-currency types give int.MaxValue.
		/// </summary>
		public int GetNewPrice(StoreItemRef item, CountableItem.Type currency)
		{
			switch (currency)
			{
			case CountableItem.Type.sc:
				return item.Get_new_price_SC();
			case CountableItem.Type.hc:
				return item.Get_new_price_HC();
			case CountableItem.Type.tc:
				return item.Get_new_price_TC();
			default:
				return int.MaxValue;
			}
		}

		public int GetRegularPrice(StoreItemRef item, CountableItem.Type currency)
		{
			switch (currency)
			{
			case CountableItem.Type.sc:
				return item.Get_price_SC();
			case CountableItem.Type.hc:
				return item.Get_price_HC();
			case CountableItem.Type.tc:
				return item.Get_price_TC();
			default:
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Non-currency types have lock 0 and are never level-locked.
		/// </summary>
		public int GetLock(StoreItemRef item, CountableItem.Type currency)
		{
			switch (currency)
			{
			case CountableItem.Type.sc:
				return item.Get_level_lock_SC();
			case CountableItem.Type.hc:
				return item.Get_level_lock_HC();
			case CountableItem.Type.tc:
				return item.Get_level_lock_TC();
			default:
				return 0;
			}
		}

		/// <summary>
		/// Grants as a non-IAP item with analytics.
		/// </summary>
		public void RewardItem(StoreItemRef storeItem)
		{
			this.AddStoreItemGeneric(storeItem, false, true);
		}

		private void AddStoreItemGeneric(StoreItemRef storeItem, bool fromIap)
		{
			AddStoreItemGeneric(storeItem, fromIap, true);
		}

		/// <summary>
		/// Dispatches on the entity type, and the first match wins: armor, player weapon, unit set,
		/// countable, then currency. For a currency, the type comes from the entity id and the
		/// amount from the store item. Any other type, upgrades included, is not granted here.
		/// </summary>
		private void AddStoreItemGeneric(StoreItemRef storeItem, bool fromIap, bool withAnalytic)
		{
			EntityRef entityRef = this.reference.Get<EntityRef>(storeItem.Get_item_id());
			if (entityRef is ArmorRef)
			{
				AddBoughtArmor(storeItem, withAnalytic);
			}
			else if (entityRef is PlayerWeaponRef)
			{
				AddBoughtWeapon(storeItem, withAnalytic);
			}
			else if (entityRef is BaseUnitSetRef)
			{
				AddBoughtBaseUnitSet(storeItem, withAnalytic);
			}
			else if (entityRef is ICountableRef)
			{
				AddBoughtCountable(storeItem, withAnalytic);
			}
			else if (entityRef is CurrencyRef)
			{
				AddCurrency(storeItem.Get_amount(), CountableItem.fromString(entityRef.id), fromIap ? CurrencySource.IAP : CurrencySource.STORE_ITEM_PACK, withAnalytic);
			}
		}

		public void SetLastRequestTime(DateTime lastRequestSendingTime)
		{
			gameState.lastRequestTime = lastRequestSendingTime;
		}

		/// <summary>
		/// Adds armor with no addability check.
		/// </summary>
		public void AddCheatArmor(string id)
		{
			gameState.Inventory.AddArmor(CreateArmorData(id));
		}

		public int GetAmount(CountableItem.Type type)
		{
			return GetAmount(CountableItem.id(type));
		}

		public int GetAmount(string id)
		{
			return gameState.Inventory.GetCountableItemCount(id);
		}

		/// <summary>
		/// Adds mission damage to the equipped armor: with durability 100 and 95 already suffered,
		/// 3 more is stored as 98, while 5 more reaches 100 and removes the armor. Zero damage
		/// returns true untouched; no equipped armor returns false.
		/// </summary>
		public bool SetArmorSufferedDamageAfterMission(float sufferedDamage)
		{
			if (sufferedDamage == 0f)
			{
				return true;
			}
			ArmorData equippedArmor = gameState.Inventory.GetEquippedArmor();
			if (equippedArmor != null)
			{
				float newDamage = equippedArmor.SufferedDamage + sufferedDamage;
				ArmorRef armorRef = this.reference.Find<ArmorRef>(equippedArmor.Id);
				if (armorRef.durability > newDamage)
				{
					equippedArmor.SufferedDamage += sufferedDamage;
					return true;
				}
				// Rounds the new damage to the nearest whole number before comparing with
				// durability.
				if (armorRef.durability <= (int)(newDamage + 0.5f))
				{
					gameState.Inventory.RemoveEquippedArmor();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Armor and unit sets equip directly and notify the receiver; weapons go through
		/// EquipWeapon, which swaps out the weapon of the same type. Other types do nothing.
		/// </summary>
		public void EquipItem(string id)
		{
			EntityRef entityRef = this.reference.Get<EntityRef>(id);
			if (entityRef is ArmorRef)
			{
				gameState.Inventory.EquipArmor(entityRef.id);
				_callbackReceiver.OnEquipItem(id);
				return;
			}
			PlayerWeaponRef weaponRef = entityRef as PlayerWeaponRef;
			if (weaponRef != null)
			{
				EquipWeapon(weaponRef.id);
				return;
			}
			BaseUnitSetRef baseUnitSetRef = entityRef as BaseUnitSetRef;
			if (baseUnitSetRef != null)
			{
				gameState.Inventory.EquipBaseUnitSet(entityRef.id);
				_callbackReceiver.OnEquipItem(id);
			}
		}

		/// <summary>
		/// Types other than armor, player weapon and unit set cannot be equipped.
		/// </summary>
		public bool CanItemBeEquipped(string id)
		{
			EntityRef entityRef = this.reference.Get<EntityRef>(id);
			if (entityRef is ArmorRef)
			{
				return gameState.Inventory.CanArmorBeEquipped(entityRef.id);
			}
			if (entityRef is PlayerWeaponRef)
			{
				return gameState.Inventory.CanWeaponBeEquipped(entityRef.id);
			}
			return entityRef is BaseUnitSetRef && gameState.Inventory.CanBaseUnitSetBeEquipped(entityRef.id);
		}

		/// <summary>
		/// Clears any active mission or duel left in the state before a game starts.
		/// </summary>
		public void StartGame()
		{
			if (gameState.ActiveMissionID != null)
			{
				gameState.ActiveMissionID = null;
			}
			if (gameState.ActiveDuelData != null)
			{
				gameState.ActiveDuelData = null;
			}
		}

		/// <summary>
		/// Applies each requested cheat in field order. deleteSave replaces the state directly,
		/// without AssignGameState, so the nickname is not kept and the later steps in the same
		/// call act on the fresh state. resetLoseStreak wins over setLoseStreak.
		/// </summary>
		public void Cheat(Cheat cheat, DateTime now)
		{
			if (cheat.addSC > 0)
			{
				AddCurrency(cheat.addSC, CountableItem.Type.sc, CurrencySource.CHEAT);
			}
			if (cheat.addHC > 0)
			{
				AddCurrency(cheat.addHC, CountableItem.Type.hc, CurrencySource.CHEAT);
			}
			if (cheat.addTC > 0)
			{
				AddCurrency(cheat.addTC, CountableItem.Type.tc, CurrencySource.CHEAT);
			}
			if (cheat.addExp != 0)
			{
				AddExperience(cheat.addExp, now);
			}
			if (cheat.setAP > 0)
			{
				gameState.AP = cheat.setAP;
			}
			if (cheat.addTCSupply > 0)
			{
				// Added supply is capped at the current supply_cap.
				gameState.PlayerData.SupplyCount = Math.Min(gameState.PlayerData.SupplyCount + cheat.addTCSupply, (int)GetInitBaseParameter(BaseUpgradeRef.Type.supply_cap));
			}
			if (cheat.setPvpWinPoints > 0)
			{
				gameState.pvpWinPoints = cheat.setPvpWinPoints;
			}
			if (!string.IsNullOrEmpty(cheat.purchaseIAP))
			{
				IAPRef iAP = reference.Get<IAPRef>(cheat.purchaseIAP);
				PurchaseIAP(iAP);
			}
			if (cheat.deleteSave)
			{
				this.gameState = GameStateFactory.CreateInitial(this.reference);
			}
			if (cheat.clearEnergy)
			{
				ClearEnergy();
			}
			if (cheat.clearCurrency)
			{
				ClearCurrency();
			}
			if (cheat.resetLoseStreak)
			{
				this.gameState.LoseCount = 0;
			}
			else if (cheat.setLoseStreak > 0)
			{
				this.gameState.LoseCount = cheat.setLoseStreak;
			}
			if (!string.IsNullOrEmpty(cheat.finishMission))
			{
				// Uses the private FinishMission as a win, with no video offer, and leaves
				// ActiveMissionID unchanged.
				FinishMission(true, false, Env.serverTime.UtcNow, cheat.finishMission);
			}
		}

		/// <summary>
		/// Walled-garden bot missions cost one energy and reset the find counter; every mission
		/// becomes the active and last played one.
		/// </summary>
		public void StartMission(string missionID, DateTime startTime)
		{
			if (this.reference.Find<PVPWalledGardenBotRef>(missionID) != null)
			{
				ConsumeOneEnergy(startTime);
				gameState.consecutivePvpFinds = 0;
			}
			gameState.ActiveMissionID = missionID;
			gameState.LastPlayedMissionID = missionID;
		}

		/// <summary>
		/// Counts owned upgrades targeting itemId; 0 when the item is not held.
		/// </summary>
		public int GetUpgradesNumber(string itemId)
		{
			if (!gameState.Inventory.HasItem(itemId))
			{
				return 0;
			}
			int result = 0;
			List<string> upgrades = gameState.Inventory.GetAllUpgrades();
			foreach (string id in upgrades)
			{
				UpgradeRef upgradeRef = reference.Get<UpgradeRef>(id);
				if (upgradeRef.upgradable_item_id == itemId)
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// A never-completed mission only needs its requirements and no lock; a completed one must
		/// also be the current mission of its set with its reset timer elapsed.
		/// </summary>
		private bool IsMissionAvailable(string id, DateTime utcNow)
		{
			return (!IsMissionCompleted(id) || (IsMissionCurrentMissionInSet(id) && !IsMissionLockedByTimer(id, utcNow))) && (IsMissionRequirementsMet(id) && !IsMissionLocked(id));
		}

		public bool IsMissionLockedByTimer(string id, DateTime utcNow)
		{
			return IsMissionLockedByTimer(id, utcNow, gameState.PlayerData.CompletedMissions_02);
		}

		/// <summary>
		/// Only missions with a positive reset_timer and a repeatable completion record can be
		/// timer-locked: completed at 10:00 with reset_timer 3600, it stays locked until 11:00.
		/// </summary>
		public bool IsMissionLockedByTimer(string id, DateTime utcNow, List<CompletedMissionData> completedMissions)
		{
			MissionRef mission = this.reference.Get<MissionRef>(id);
			if (mission.reset_timer > 0)
			{
				CompletedRepeatableMissionData repeatableMission = completedMissions.Find((CompletedMissionData m) => m.Id == mission.id) as CompletedRepeatableMissionData;
				if (repeatableMission != null)
				{
					DateTime timerDate = repeatableMission.CompletionTime + new TimeSpan(0, 0, mission.reset_timer);
					if (utcNow < timerDate)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMissionCompleted(string id)
		{
			return IsMissionCompleted(id, gameState.PlayerData.CompletedMissions_02);
		}

		/// <summary>
		/// Linear search by id; any completion record counts, repeatable or not.
		/// </summary>
		public bool IsMissionCompleted(string id, ICollection<CompletedMissionData> completedMissions)
		{
			foreach (CompletedMissionData mission in completedMissions)
			{
				if (mission.Id == id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Trial missions and missions needing no weapon always pass. Otherwise the equipped weapon
		/// of the required type must reach the required power with its upgrades, so base 40 plus 15
		/// from upgrades meets a requirement of 50.
		/// </summary>
		public bool IsMissionRequirementsMet(string id)
		{
			bool requirementsAreMet = true;
			MissionRef missionRef = this.reference.Get<MissionRef>(id);
			if (missionRef.mission_type != MissionType.trial && missionRef.weapon_required != WeaponType.None)
			{
				PlayerWeaponRef weaponRef = GetEquippedWeaponByType(missionRef.weapon_required);
				if (weaponRef != null)
				{
					requirementsAreMet = GetPower(weaponRef.id, weaponRef) >= missionRef.weapon_power_required;
				}
				else
				{
					requirementsAreMet = false;
				}
			}
			return requirementsAreMet;
		}

		private bool IsMissionLocked(string id)
		{
			return IsMissionLocked(id, gameState.PlayerData.CompletedMissions_02);
		}

		/// <summary>
		/// Locked when a tree parent is not completed, or when any completed mission lists this one
		/// in its obsolete_missions_list.
		/// </summary>
		public bool IsMissionLocked(string id, ICollection<CompletedMissionData> completedMissions)
		{
			List<string> earned = new List<string>();
			foreach (CompletedMissionData cm in completedMissions)
			{
				earned.Add(cm.Id);
			}
			if (!IsTreeNodeRefParentsEarned(id, earned))
			{
				return true;
			}
			foreach (string missionId in earned)
			{
				if (IsMissionLockedByOther(id, missionId))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every parent id must be in earned; a node without parents passes. Used for missions and,
		/// with owned upgrade ids, for upgrades.
		/// </summary>
		private bool IsTreeNodeRefParentsEarned(string id, ICollection<string> earned)
		{
			TreeNodeRef treeNodeRef = this.reference.Get<TreeNodeRef>(id);
			foreach (TreeNodeRef parentTreeNode in treeNodeRef.Parents)
			{
				if (!earned.Contains(parentTreeNode.id))
				{
					return false;
				}
			}
			return true;
		}

		private bool IsMissionLockedByOther(string baseMission, string lockedByMission)
		{
			return this.reference.Get<MissionRef>(lockedByMission).obsolete_missions_list.Contains(baseMission);
		}

		/// <summary>
		/// Level 0 or below marks an offer as not level-triggered; each match starts a timed entry
		/// that expires duration_hours after now.
		/// </summary>
		private void CheckForNewLimitedTimeOffersForLevel(int level, DateTime now)
		{
			foreach (LimitedTimeOfferRef limitedTimeOffer in reference.GetAll<LimitedTimeOfferRef>())
			{
				if (limitedTimeOffer.level > 0 && limitedTimeOffer.level == level)
				{
					AddWatchdogItem(limitedTimeOffer.id, now.AddHours(limitedTimeOffer.duration_hours));
				}
			}
		}

		/// <summary>
		/// Offers with an empty mission_id are never mission-triggered.
		/// </summary>
		private void CheckForNewLimitedTimeOffersForMission(MissionRef mission, DateTime now)
		{
			foreach (LimitedTimeOfferRef limitedTimeOffer in reference.GetAll<LimitedTimeOfferRef>())
			{
				if (!string.IsNullOrEmpty(limitedTimeOffer.mission_id) && limitedTimeOffer.mission_id == mission.id)
				{
					AddWatchdogItem(limitedTimeOffer.id, now.AddHours(limitedTimeOffer.duration_hours));
				}
			}
		}

		/// <summary>
		/// Moves each repeatable completion in the set back by the longest reset_timer of the set,
		/// so every timer counts as elapsed: with timers of 3600 and 7200 seconds, all completion
		/// times move back two hours. Max needs the set to contain at least one mission.
		/// </summary>
		public void UnlockRepeatableMissionsSet(string id)
		{
			MissionsSetRef setRef = reference.Get<MissionsSetRef>(id);
			TimeSpan longestTimer = new TimeSpan(0, 0, setRef.missions.Select((MissionRef m) => m.reset_timer).Max());
			foreach (CompletedMissionData completedMission in gameState.PlayerData.CompletedMissions_02)
			{
				if (completedMission is CompletedRepeatableMissionData && setRef.missions.Exists((MissionRef m) => m.id == completedMission.Id))
				{
					(completedMission as CompletedRepeatableMissionData).CompletionTime -= longestTimer;
				}
			}
		}

		public bool IsMissionCurrentMissionInSet(string id)
		{
			return IsMissionCurrentMissionInSet(id, gameState.PlayerData.CompletedMissions_02);
		}

		/// <summary>
		/// The current mission of a set is the first one in list order with no completion record.
		/// If every mission has one, it is the repeatable mission completed earliest, with ties
		/// kept on the earlier one because of the strict comparison. Missions outside a set are
		/// never current.
		/// </summary>
		public bool IsMissionCurrentMissionInSet(string id, ICollection<CompletedMissionData> completedMissions)
		{
			MissionRef mission = this.reference.Get<MissionRef>(id);
			if (mission.missions_set_ref == null)
			{
				return false;
			}
			MissionRef currentSetMission = null;
			DateTime minAvailableTime = DateTime.MaxValue;
			foreach (MissionRef missionInSet in mission.missions_set_ref.missions)
			{
				CompletedMissionData completedMission = completedMissions.FirstOrDefault((CompletedMissionData m) => m.Id == missionInSet.id);
				if (completedMission == null)
				{
					currentSetMission = missionInSet;
					break;
				}
				if (completedMission is CompletedRepeatableMissionData)
				{
					DateTime completionTime = (completedMission as CompletedRepeatableMissionData).CompletionTime;
					if (completionTime < minAvailableTime)
					{
						currentSetMission = missionInSet;
						minAvailableTime = completionTime;
					}
				}
			}
			return currentSetMission == mission;
		}

		/// <summary>
		/// Base power plus the power of each owned upgrade for the item; 0 when the item is not
		/// held or iPowerRef is null.
		/// </summary>
		public int GetPower(string id, IPowerRef iPowerRef)
		{
			int power = 0;
			if (iPowerRef != null && gameState.Inventory.HasItem(id))
			{
				power = iPowerRef.power;
				List<string> upgradesOwned = gameState.Inventory.GetAllUpgrades();
				List<UpgradeRef> ownedUpgradesOfEntity = InventoryUtils.GetUpgradesRef<UpgradeRef>(reference, upgradesOwned, id);
				foreach (UpgradeRef upgradesOfEntity in ownedUpgradesOfEntity)
				{
					power += upgradesOfEntity.power;
				}
			}
			return power;
		}

		public bool IsUpgradePurchaised(string id)
		{
			return gameState.Inventory.HasUpgrade(id);
		}

		/// <summary>
		/// Locked when a parent upgrade is not owned. Level 0 upgrades are otherwise free. A higher
		/// level needs as many owned upgrades of the same item as the count at index level-1 of the
		/// requirement row for that item and tier, so level 2 with counts [1, 3] needs 3.
		/// </summary>
		public bool IsUpgradeLocked(string id)
		{
			if (!IsTreeNodeRefParentsEarned(id, gameState.Inventory.GetAllUpgrades()))
			{
				return true;
			}
			UpgradeRef upgradeRef = reference.Get<UpgradeRef>(id);
			int upgradeLevel = upgradeRef.level;
			if (upgradeLevel == 0)
			{
				return false;
			}
			string itemId = upgradeRef.upgradable_item_id;
			UpgradeRequirementsRef upgradesNeeded = reference.GetAll<UpgradeRequirementsRef>().Find((UpgradeRequirementsRef r) => r.upgradable_item_id == itemId && r.upgrade_tier == upgradeRef.tier);
			return GetUpgradesNumber(itemId) < upgradesNeeded.UpgradeCounts[upgradeLevel - 1];
		}

		public bool IsUpgradeAvailable(string id)
		{
			return !IsUpgradePurchaised(id) && !IsUpgradeLocked(id);
		}

		/// <summary>
		/// Clears the active mission only after the private overload returns, because GetCVAOffer
		/// reads ActiveMissionID.
		/// </summary>
		public void FinishMission(bool win, bool offerVideoAvailable, DateTime completeTime)
		{
			FinishMission(win, offerVideoAvailable, completeTime, gameState.ActiveMissionID);
			gameState.ActiveMissionID = null;
		}

		/// <summary>
		/// On a win, any earlier record of the mission is removed and a new one appended, which
		/// refreshes a repeatable mission's completion time, and mission-triggered offers and VIP
		/// events are checked. The win or lose reward is given either way, then a video offer may
		/// start a timed entry.
		/// </summary>
		private void FinishMission(bool win, bool offerVideoAvailable, DateTime completeTime, string missionId)
		{
			MissionRef mission = this.reference.Get<MissionRef>(missionId);
			if (win)
			{
				int index = gameState.PlayerData.CompletedMissions_02.FindIndex((CompletedMissionData m) => m.Id == mission.id);
				CompletedMissionData newCompletedMission;
				if (mission.reset_timer > 0)
				{
					newCompletedMission = new CompletedRepeatableMissionData(mission.id, completeTime);
				}
				else
				{
					newCompletedMission = new CompletedMissionData(mission.id);
				}
				if (index >= 0)
				{
					gameState.PlayerData.CompletedMissions_02.RemoveAt(index);
				}
				gameState.PlayerData.CompletedMissions_02.Add(newCompletedMission);
				CheckForNewLimitedTimeOffersForMission(mission, completeTime);
				PlayRulesVIPEvent.CheckForVIPEventsForMission(this, mission, completeTime);
			}
			GiveReward(GetRewardsForMission(mission, win), completeTime);
			if (offerVideoAvailable)
			{
				CVAOfferRef offer = GetCVAOffer(win);
				if (offer != null)
				{
					AddWatchdogItem(offer.id, completeTime.AddHours(offer.periodInHours));
				}
			}
		}

		public void RemoveMission(CompletedMissionData mission)
		{
			gameState.PlayerData.CompletedMissions_02.Remove(mission);
		}

		public RewardRef GetRewardsForMission(MissionRef mission, bool win)
		{
			return this.reference.Find<RewardRef>(win ? mission.reward_id_win : mission.reward_id_lose);
		}

		/// <summary>
		/// Needs ActiveDuelData already stored by StoreDuelData. Starting a duel consumes energy
		/// unless PvP is free in the tutorial, and drops every active shield.
		/// </summary>
		public void StartDuel(string mailID, DateTime startTime)
		{
			gameState.ActiveDuelData.revengeMailId = mailID;
			gameState.consecutivePvpFinds = 0;
			if (!gameState.TutorialData.PVPIsFree())
			{
				ConsumeOneEnergy(startTime);
			}
			RemoveAllShields(startTime);
		}

		/// <summary>
		/// The regeneration timer restarts only when leaving full energy; otherwise the existing
		/// timer keeps its progress.
		/// </summary>
		private void ConsumeOneEnergy(DateTime consumeTime)
		{
			int maxEnergy = GetMaxEnergy();
			if (gameState.PlayerData.EnergyBars == maxEnergy)
			{
				gameState.PlayerData.LastEnergyWaistOrRestore = consumeTime;
			}
			gameState.PlayerData.EnergyBars--;
		}

		/// <summary>
		/// A win adds vp_win points and records the revenge mail. Event score rewards, event AP and
		/// the win streak only apply while an event is set. Experience and the vault and supply
		/// steals follow, the steals capped by the vault. ActiveDuelData is cleared last because
		/// GetCVAPVPOffer reads it.
		/// </summary>
		public void FinishDuel(RewardData reward, bool offerVideoAvailable, DateTime now)
		{
			if (reward.Win)
			{
				gameState.pvpWinPoints += reference.GetInt("vp_win");
				if (gameState.ActiveDuelData.revengeMailId != null)
				{
					gameState.RevengedMails.Add(new RevengedMailData
					{
						Id = gameState.ActiveDuelData.revengeMailId
					});
				}
			}
			// Rewards whose score lies in (AP, AP + gained]: AP 90 gaining 30 grants a 100-point
			// reward.
			List<PVPEventRewardRef> rewards = GetCurrentEventScoreReward(gameState.AP, gameState.AP + reward.AP);
			foreach (PVPEventRewardRef rewardRef in rewards)
			{
				GiveReward(rewardRef, now);
			}
			if (!string.IsNullOrEmpty(gameState.PlayerData.CurrentEventName))
			{
				if (reward.Win)
				{
					gameState.consecutiveWins++;
				}
				else
				{
					gameState.consecutiveWins = 0;
				}
				gameState.AP += reward.AP;
			}
			AddExperience(reward.Experience, now);
			AddCurrency(reward.ThirdCurrencyVault, CountableItem.Type.tc, CurrencySource.STEAL_VAULT);
			AddCurrency(reward.ThirdCurrencySupply, CountableItem.Type.tc, CurrencySource.STEAL_SUPPLY);
			if (offerVideoAvailable)
			{
				CVAOfferRef offer = GetCVAPVPOffer(reward.Win);
				if (offer != null)
				{
					if (offer.energyEventType != CVAOfferRef.EnergyEventType.FullLost)
					{
						AddWatchdogItem(offer.id, now.AddHours(offer.periodInHours));
					}
					else
					{
						gameState.isFullEngergyCVAViewed = true;
						List<CVAOfferRef> fullEnergyOffers = GetAvailableCVAOffersByType((int)CVAOfferRef.MissionType.None, CVAOfferRef.MissionResultType.None, CVAOfferRef.EnergyEventType.EveryTime);
						if (fullEnergyOffers.Count > 0)
						{
							CVAOfferRef fullEnergyOffer = fullEnergyOffers[0];
							AddWatchdogItem(fullEnergyOffer.id, now.AddHours(fullEnergyOffer.periodInHours));
						}
					}
				}
			}
			gameState.ActiveDuelData = null;
		}

		/// <summary>
		/// Empty when no event is running.
		/// </summary>
		public List<PVPEventRewardRef> GetCurrentEventScoreReward(long scorePrev, long scoreCurrent)
		{
			string eventName = gameState.PlayerData.CurrentEventName;
			List<PVPEventRewardRef> result = new List<PVPEventRewardRef>();
			if (!string.IsNullOrEmpty(eventName))
			{
				result = GetRewardsForParticipating(eventName, scorePrev, scoreCurrent);
			}
			return result;
		}

		public void RegisterPVPResult(bool win)
		{
			if (win)
			{
				gameState.PlayerData.Wins++;
			}
			else
			{
				gameState.PlayerData.Loses++;
			}
		}

		/// <summary>
		/// Only Id is set; every other ArmorData field keeps its default.
		/// </summary>
		private ArmorData CreateArmorData(string id)
		{
			ArmorRef data = this.reference.Find<ArmorRef>(id);
			return new ArmorData
			{
				Id = id
			};
		}

		public void AddBoughtArmor(StoreItemRef storeItem)
		{
			AddBoughtArmor(storeItem, true);
		}

		public void AddBoughtArmor(StoreItemRef storeItem, bool withAnalytic)
		{
			gameState.Inventory.AddArmor(CreateArmorData(storeItem.Get_item_id()));
			if (withAnalytic)
			{
				Env.gameAnalytics.ECO__ITEM_SOURCE(storeItem);
			}
		}

		public void AddBoughtWeapon(StoreItemRef storeItem)
		{
			AddBoughtWeapon(storeItem, true);
		}

		/// <summary>
		/// The receiver is told about the new weapon before analytics are sent.
		/// </summary>
		public void AddBoughtWeapon(StoreItemRef storeItem, bool withAnalytic)
		{
			string weaponId = storeItem.Get_item_id();
			gameState.Inventory.AddWeapon(weaponId);
			_callbackReceiver.OnAddWeapon(weaponId);
			if (withAnalytic)
			{
				Env.gameAnalytics.ECO__ITEM_SOURCE(storeItem);
			}
		}

		public void AddBoughtBaseUnitSet(StoreItemRef storeItem)
		{
			AddBoughtBaseUnitSet(storeItem, true);
		}

		public void AddBoughtBaseUnitSet(StoreItemRef storeItem, bool withAnalytic)
		{
			gameState.Inventory.AddBaseUnitSet(storeItem.Get_item_id());
			if (withAnalytic)
			{
				Env.gameAnalytics.ECO__ITEM_SOURCE(storeItem);
			}
		}

		public void AddBoughtCountable(StoreItemRef storeItem)
		{
			AddBoughtCountable(storeItem, true);
		}

		/// <summary>
		/// Adds the store item's amount and tells the receiver the countable id.
		/// </summary>
		public void AddBoughtCountable(StoreItemRef storeItem, bool withAnalytic)
		{
			string id = storeItem.Get_item_id();
			gameState.Inventory.AddCountableItem(id, storeItem.Get_amount());
			_callbackReceiver.OnAddCountable(id);
			if (withAnalytic)
			{
				Env.gameAnalytics.ECO__ITEM_SOURCE(storeItem);
			}
		}

		/// <summary>
		/// An untimed upgrade is granted at once. A timed one paid with hard currency drops any
		/// running timer and is granted unless already owned. A timed one paid otherwise only
		/// starts a watchdog entry (timer 3600 expires an hour after currentTime), and
		/// FinishWatchdogForItem grants it later.
		/// </summary>
		public void BuyWeaponUpgrade(StoreItemRef item, CountableItem.Type currency, DateTime currentTime)
		{
			WatchdogItem wdi = GetWatchdogItem(item.id);
			if (item.Get_timer() <= 0 || currency == CountableItem.Type.hc)
			{
				if (item.Get_timer() > 0f)
				{
					if (wdi != null)
					{
						gameState.WatchdogItems.Remove(wdi);
					}
					if (!IsUpgradePurchaised(item.Get_item_id()))
					{
						AddBoughtWeaponUpgrade(item);
					}
				}
				else
				{
					AddBoughtWeaponUpgrade(item);
				}
			}
			else
			{
				AddWatchdogItem(item.id, currentTime.AddSeconds(item.Get_timer()));
			}
		}

		public void AddBoughtWeaponUpgrade(StoreItemRef storeItem)
		{
			AssignWeaponUpgrade(storeItem.Get_item_id());
		}

		/// <summary>
		/// Same three cases as BuyWeaponUpgrade, for base upgrades.
		/// </summary>
		public void BuyBaseUpgrade(StoreItemRef item, CountableItem.Type currency, DateTime currentTime)
		{
			WatchdogItem wdi = GetWatchdogItem(item.id);
			if (item.Get_timer() <= 0 || currency == CountableItem.Type.hc)
			{
				if (item.Get_timer() > 0f)
				{
					if (wdi != null)
					{
						gameState.WatchdogItems.Remove(wdi);
					}
					if (!IsUpgradePurchaised(item.Get_item_id()))
					{
						AddBoughtBaseUpgrade(item);
					}
				}
				else
				{
					AddBoughtBaseUpgrade(item);
				}
			}
			else
			{
				AddWatchdogItem(item.id, currentTime.AddSeconds(item.Get_timer()));
			}
		}

		public void AddBoughtBaseUpgrade(StoreItemRef storeItem)
		{
			AssignBaseUpgrade(storeItem.Get_item_id());
			Analytics.Calculator.BaseUpgradeWasAdded();
		}

		/// <summary>
		/// Each listed store item is granted only when it can be added; the others are skipped.
		/// </summary>
		public void AddBoughtItemPack(ItemPackRef itemPack)
		{
			Env.gameAnalytics.ECO__ITEM_SOURCE(itemPack);
			foreach (string storeItemId in itemPack.store_item_ids)
			{
				StoreItemRef storeItem = reference.Get<StoreItemRef>(storeItemId);
				if (CanBeAdded(storeItem.Get_item_id()))
				{
					AddStoreItemGeneric(storeItem, false);
				}
			}
		}

		/// <summary>
		/// Grants the base or weapon upgrade behind a watchdog entry's store item unless already
		/// owned; other kinds do nothing, and the entry itself stays in WatchdogItems.
		/// </summary>
		public void FinishWatchdogForItem(WatchdogItem item)
		{
			StoreItemRef storeItem = reference.Find<StoreItemRef>(item.Id);
			if (storeItem != null)
			{
				UpgradeRef upgrade = reference.Find<UpgradeRef>(storeItem.Get_item_id());
				if (upgrade != null && upgrade is BaseUpgradeRef)
				{
					if (!IsUpgradePurchaised(upgrade.id))
					{
						AddBoughtBaseUpgrade(storeItem);
					}
				}
				else if (upgrade != null && upgrade is WeaponUpgradeRef)
				{
					if (!IsUpgradePurchaised(upgrade.id))
					{
						AddBoughtWeaponUpgrade(storeItem);
					}
				}
			}
		}

		/// <summary>
		/// Compares the room set group before and after the upgrade, and picks a random room set
		/// only when the group changed.
		/// </summary>
		public void AssignBaseUpgrade(string upgrade_id)
		{
			string prevRoomSetGroup = reference.GetCurrentBaseRoomSetGroupId(this.gameState.Inventory.GetBaseUpgrades());
			gameState.Inventory.AddBaseUpgrade(upgrade_id);
			string currentRoomSetGroup = reference.GetCurrentBaseRoomSetGroupId(this.gameState.Inventory.GetBaseUpgrades());
			if (prevRoomSetGroup != currentRoomSetGroup)
			{
				gameState.Inventory.SetBaseRoomSet(reference.GetRandomBaseRoomSetId(this.gameState.Inventory.GetBaseUpgrades()));
			}
		}

		public void AssignWeaponUpgrade(string upgrade_id)
		{
			gameState.Inventory.AddWeaponUpgrade(upgrade_id);
		}

		/// <summary>
		/// Removing every shield first keeps at most one shield active.
		/// </summary>
		public void EquipShield(StoreItemRef item, DateTime startTime)
		{
			ShieldRef shieldRef = reference.Get<ShieldRef>(item.Get_item_id());
			this.RemoveAllShields(startTime);
			AddShield(shieldRef, startTime);
			_callbackReceiver.OnEquipItem(shieldRef.id);
		}

		/// <summary>
		/// No analytics; unknown or non-addable items are ignored.
		/// </summary>
		public void GiveRewardForMysteryBox(string rewardItemId)
		{
			StoreItemRef storeItem = this.reference.Find<StoreItemRef>(rewardItemId);
			if (storeItem != null && CanBeAdded(storeItem.Get_item_id()))
			{
				AddStoreItemGeneric(storeItem, false, false);
			}
		}

		/// <summary>
		/// Adds whole restore periods since the last change, up to max. With restore time 300 s, 2
		/// of 5 bars and 700 s elapsed, 2 bars are added and the timestamp moves forward 600 s,
		/// keeping 100 s of progress. It writes the result back, so it is not a pure read.
		/// </summary>
		public int GetEnergyParamsByTime(DateTime now)
		{
			int result = gameState.PlayerData.EnergyBars;
			int maxEnergy = GetMaxEnergy();
			if (result < maxEnergy)
			{
				DateTime lastTimeEnergyIncrease = gameState.PlayerData.LastEnergyWaistOrRestore;
				double timerSecondsCount = (now - lastTimeEnergyIncrease).TotalSeconds;
				int energyRestoreTime = this.reference.GetInt("energy_restore_time");
				int energyCountToIncrease = (int)(timerSecondsCount / energyRestoreTime);
				int energyAllow = (energyCountToIncrease < maxEnergy - result) ? energyCountToIncrease : (maxEnergy - result);
				if (energyAllow > 0)
				{
					result += energyAllow;
					TimeSpan timer = new TimeSpan(0, 0, energyAllow * energyRestoreTime);
					lastTimeEnergyIncrease += timer;
					UpdateEnergyParams(result, lastTimeEnergyIncrease);
				}
			}
			return result;
		}

		public bool CanConsumeEnergy()
		{
			return gameState.PlayerData.EnergyBars > 0;
		}

		/// <summary>
		/// The last leaderboard whose name is not "TopScoreVP" becomes the current event; with
		/// none, the event name is cleared.
		/// </summary>
		public void UpdateLeaderboardsParams(List<LeaderboardInfo> activeLeaderboards, DateTime lastLeaderboardSync)
		{
			List<string> zenmetor_ids = new List<string>();
			bool foundEvent = false;
			foreach (LeaderboardInfo leaderboard in activeLeaderboards)
			{
				zenmetor_ids.Add(leaderboard.leaderboardZenmetorOnName);
				if (leaderboard.leaderboardZenmetorOnName != "TopScoreVP")
				{
					gameState.PlayerData.CurrentEventName = leaderboard.leaderboard;
					foundEvent = true;
				}
			}
			if (!foundEvent)
			{
				gameState.PlayerData.CurrentEventName = string.Empty;
			}
			gameState.PlayerData.ActiveLeaderboards = zenmetor_ids;
			gameState.PlayerData.LastLeaderboardSync = lastLeaderboardSync;
		}

		public void SetGameSettings(bool musicEnabled, bool soundsEnabled, int sensivityLevel, bool notificationsEnabled, bool braggingEnabled)
		{
			gameState.gameSettingsData.MusicEnabled = musicEnabled;
			gameState.gameSettingsData.SoundsEnabled = soundsEnabled;
			gameState.gameSettingsData.SensivityLevel = sensivityLevel;
			gameState.gameSettingsData.NotificationsEnabled = notificationsEnabled;
			gameState.gameSettingsData.BraggingEnabled = braggingEnabled;
		}

		/// <summary>
		/// Currencies, points, experience (which may level up and give more rewards), then each
		/// addable store item.
		/// </summary>
		public void GiveReward(RewardRef reward, DateTime now)
		{
			AddCurrency(reward.sc, CountableItem.Type.sc, CurrencySource.GAME);
			AddCurrency(reward.hc, CountableItem.Type.hc, CurrencySource.GAME);
			AddCurrency(reward.tc, CountableItem.Type.tc, CurrencySource.GAME);
			gameState.pvpWinPoints += reward.vp;
			AddExperience(reward.xp, now);
			if (reward.store_item_ids.Count > 0)
			{
				foreach (string storeItemId in reward.store_item_ids)
				{
					StoreItemRef storeItem = reference.Get<StoreItemRef>(storeItemId);
					if (CanBeAdded(storeItem.Get_item_id()))
					{
						AddStoreItemGeneric(storeItem, false);
					}
				}
			}
		}

		public void StoreDuelData(DuelData duelData)
		{
			gameState.ActiveDuelData = duelData;
		}

		public void ChangeNickname(string nickname)
		{
			gameState.nickname = nickname;
			gameState.nicknameChanged = true;
		}

		public void ChangeFirstMedcial()
		{
			gameState.medcialFirstUsed = true;
		}

		public void SetTutorialStep(TutorialData.Step tutorialStep)
		{
			PlayRulesTutorial.SetStep(this, tutorialStep);
		}

		public void ProcessAchievement(AchievementRef.Type achievementType, string achievementData)
		{
			PlayRulesAchievements.ProcessAchievement(this, achievementType, achievementData);
		}

		public void ResetAchievements()
		{
			PlayRulesAchievements.ResetAchievements(this);
		}

		public VIPEventRef RefreshAndGetCurrentVIPEvent()
		{
			PlayRulesVIPEvent.RefreshVIPEvent(this);
			return PlayRulesVIPEvent.GetCurrentVIPEvent(this);
		}

		public void GiveVIPEventReward(string rewardId)
		{
			VIPEventRewardRef rewardRef = reference.Find<VIPEventRewardRef>(rewardId);
			PlayRulesVIPEvent.GiveReward(this, rewardRef);
		}

		public void OnRatedOrDeniedButtonPressed()
		{
			gameState.RatedOrDenied = true;
		}

		/// <summary>
		/// The count indexes the price list in GetPvpFindPrice.
		/// </summary>
		public void ProcessFindingOpponent()
		{
			if (!gameState.TutorialData.PVPIsFree())
			{
				gameState.consecutivePvpFinds++;
			}
		}

		public void AddCurrency(int amount, CountableItem.Type currency, CurrencySource source)
		{
			AddCurrency(amount, currency, source, true);
		}

		/// <summary>
		/// Third currency is capped at the vault: cap 1000, 950 held and 100 added stores 50. If
		/// the vault is already over the cap, amount turns negative, 0 is added and no analytics
		/// are sent. The receiver is notified even for zero.
		/// </summary>
		public void AddCurrency(int amount, CountableItem.Type currency, CurrencySource source, bool withAnalytic)
		{
			int newAmount = 0;
			switch (currency)
			{
			case CountableItem.Type.hc:
				gameState.Inventory.AddHardCurrency(amount);
				newAmount = gameState.Inventory.HardCurrency;
				break;
			case CountableItem.Type.sc:
				gameState.Inventory.AddSoftCurrency(amount);
				newAmount = gameState.Inventory.SoftCurrency;
				break;
			case CountableItem.Type.tc:
			{
				int vaultCap = (int)GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap);
				if (amount + gameState.Inventory.ThirdCurrency > vaultCap)
				{
					amount = vaultCap - gameState.Inventory.ThirdCurrency;
				}
				gameState.Inventory.AddThirdCurrency((amount > 0) ? amount : 0);
				newAmount = gameState.Inventory.ThirdCurrency;
				break;
			}
			}
			_callbackReceiver.OnCurrencyAmountChanged(currency, newAmount);
			if (amount > 0 && withAnalytic)
			{
				Env.gameAnalytics.ECO__CURRENCY_ACQUIRED(amount, currency, source);
			}
		}

		/// <summary>
		/// With conversion, only the shortfall is paid in hard currency and the rest from what is
		/// held: paying 500 soft with 300 held spends the hard-currency price of 200 and then the
		/// 300 soft. Analytics record the hard sink, the converted gain and the full sink against
		/// the item.
		/// </summary>
		public void ConsumeCurrency(StoreItemRef item, CountableItem.Type currency, int amount, bool withConversion, bool doVIPCount)
		{
			if (withConversion)
			{
				int lackOfCurrency = GetLackOfCurrency(currency, amount);
				int hcPrice = GetConvertedHCPrice(currency, lackOfCurrency);
				ConsumeCurrency(null, CountableItem.Type.hc, hcPrice, doVIPCount);
				Env.gameAnalytics.ECO__CURRENCY_SINK(hcPrice, CountableItem.Type.hc, (currency == CountableItem.Type.sc) ? Analytics.SINK_REASON.IMPULSE_PURCHASE : Analytics.SINK_REASON.CURRENCY_CONVERSION, item);
				Env.gameAnalytics.ECO__CURRENCY_ACQUIRED(lackOfCurrency, currency, CurrencySource.CONVERSION, item);
				ConsumeCurrency(null, currency, amount - lackOfCurrency, doVIPCount);
				if (item != null)
				{
					Env.gameAnalytics.ECO__CURRENCY_SINK(amount, currency, item);
				}
			}
			else
			{
				ConsumeCurrency(item, currency, amount, doVIPCount);
			}
		}

		/// <summary>
		/// Zero or negative amounts do nothing. Hard-currency spending feeds the VIP event when
		/// doVIPCount is set, and analytics are sent only when an item is given.
		/// </summary>
		public void ConsumeCurrency(StoreItemRef item, CountableItem.Type currency, int amount, bool doVIPCount)
		{
			GlucnDebug.LogError("amount = " + amount + " gameState.Inventory.HardCurrency = " + gameState.Inventory.HardCurrency);
			if (amount <= 0)
			{
				return;
			}
			int newAmount = 0;
			switch (currency)
			{
			case CountableItem.Type.sc:
				gameState.Inventory.ConsumeSoftCurrency(amount);
				newAmount = gameState.Inventory.SoftCurrency;
				break;
			case CountableItem.Type.hc:
				gameState.Inventory.ConsumeHardCurrency(amount);
				newAmount = gameState.Inventory.HardCurrency;
				if (doVIPCount)
				{
					PlayRulesVIPEvent.UpdateVIPEventState(this, amount);
				}
				break;
			case CountableItem.Type.tc:
				gameState.Inventory.ConsumeThirdCurrency(amount);
				newAmount = gameState.Inventory.ThirdCurrency;
				break;
			}
			_callbackReceiver.OnCurrencyAmountChanged(currency, newAmount);
			if (item != null)
			{
				Env.gameAnalytics.ECO__CURRENCY_SINK(amount, currency, item);
			}
		}

		public void ClearCurrency()
		{
			gameState.Inventory.ClearCurrency();
		}

		public bool CanRefillEnergy(bool full)
		{
			return HardCurrency >= GetRefillEnergyPrice(full);
		}

		/// <summary>
		/// Charges the refill item's hard price; CanRefillEnergy is the matching check.
		/// </summary>
		public void RefillEnergyForHC(bool full)
		{
			StoreItemRef item = GetRefillEnergyItem(full);
			ConsumeCurrency(item, CountableItem.Type.hc, GetRefillEnergyPrice(full), true);
			Env.gameAnalytics.ECO__ITEM_SOURCE(item);
			if (full)
			{
				SetEnergyToMax();
			}
			else
			{
				gameState.PlayerData.EnergyBars++;
			}
		}

		public bool CanConsumeItem(CountableItem.Type type)
		{
			return GetAmount(type) > 0;
		}

		/// <summary>
		/// Uses one item, then clamps the restored energy to the maximum.
		/// </summary>
		public void ConsumeEnergyItem(CountableItem.Type type)
		{
			gameState.Inventory.ConsumeItem(CountableItem.id(type), 1);
			gameState.PlayerData.EnergyBars += reference.Get<EnergyRef>(CountableItem.id(type)).restored_energy_count;
			if (gameState.PlayerData.EnergyBars > this.GetMaxEnergy())
			{
				gameState.PlayerData.EnergyBars = this.GetMaxEnergy();
			}
		}

		private void SetEnergyToMax()
		{
			gameState.PlayerData.EnergyBars = this.GetMaxEnergy();
		}

		private void ClearEnergy()
		{
			gameState.PlayerData.EnergyBars = 0;
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not skip entries. When a removed shield was setting the
		/// PvP block end, that end moves to now, or to baseAttackedMaxTimeOfFinish if that is
		/// later.
		/// </summary>
		private void RemoveAllShields(DateTime curTime)
		{
			int i;
			for (i = gameState.WatchdogItems.Count - 1; i >= 0; i--)
			{
				WatchdogItem item = gameState.WatchdogItems[i];
				EntityRef entityRef = this.reference.Get<EntityRef>(item.Id);
				if (entityRef is ShieldRef)
				{
					gameState.WatchdogItems.RemoveAt(i);
					if (item.ExpirationTime >= gameState.PlayerData.pvpUnBlockTime)
					{
						if (curTime < gameState.PlayerData.baseAttackedMaxTimeOfFinish)
						{
							gameState.PlayerData.pvpUnBlockTime = gameState.PlayerData.baseAttackedMaxTimeOfFinish;
						}
						else
						{
							gameState.PlayerData.pvpUnBlockTime = curTime;
						}
					}
				}
			}
		}

		/// <summary>
		/// Extends the PvP block end only if this shield lasts longer.
		/// </summary>
		private void AddShield(ShieldRef shield, DateTime startTime)
		{
			DateTime expirationTime = startTime.AddSeconds(shield.duration);
			if (gameState.PlayerData.pvpUnBlockTime < expirationTime)
			{
				gameState.PlayerData.pvpUnBlockTime = expirationTime;
			}
			AddWatchdogItem(shield.id, expirationTime);
		}

		/// <summary>
		/// First equipped weapon of the type, or null.
		/// </summary>
		public PlayerWeaponRef GetEquippedWeaponByType(WeaponType weaponType)
		{
			foreach (string equippedWeaponId in gameState.Inventory.GetEquippedWeaponIds())
			{
				PlayerWeaponRef weaponRef = reference.Find<PlayerWeaponRef>(equippedWeaponId);
				if (weaponRef.type == weaponType)
				{
					return weaponRef;
				}
			}
			return null;
		}

		public List<WeaponRef> GetWeaponItems()
		{
			List<WeaponRef> weapons = new List<WeaponRef>();
			foreach (string ownedWeaponId in gameState.Inventory.GetAllWeapons())
			{
				PlayerWeaponRef weaponRef = this.reference.Find<PlayerWeaponRef>(ownedWeaponId);
				weapons.Add(weaponRef);
			}
			return weapons;
		}

		private void UpdateEnergyParams(int energyBars, DateTime lastEnergyWaistOrRestore)
		{
			gameState.PlayerData.EnergyBars = energyBars;
			gameState.PlayerData.LastEnergyWaistOrRestore = lastEnergyWaistOrRestore;
		}

		/// <summary>
		/// The lower of free vault space and accrued supply; 0 when the vault is full. Calling it
		/// also updates the supply state.
		/// </summary>
		public int GetCollectableSupplyCount(DateTime currentTime)
		{
			int availableSupplyCount = GetAvailableSupply(currentTime);
			int freeVaultSpace = (int)GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap) - gameState.Inventory.ThirdCurrency;
			if (freeVaultSpace > 0)
			{
				return Math.Min(freeVaultSpace, availableSupplyCount);
			}
			return 0;
		}

		/// <summary>
		/// Adds through AddCurrency, so the vault cap applies, then lowers SupplyCount by
		/// supplyCount, stopping at zero.
		/// </summary>
		public void CollectSupply(int supplyCount)
		{
			if (supplyCount > 0)
			{
				AddCurrency(supplyCount, CountableItem.Type.tc, CurrencySource.SUPPLY);
				gameState.PlayerData.SupplyCount -= Math.Min(supplyCount, gameState.PlayerData.SupplyCount);
			}
		}

		/// <summary>
		/// Rate per millisecond is the hourly rate over 3,600,000 and only whole units are added.
		/// At 10 per hour (360,000 ms per unit) with 1,000,000 ms elapsed, 2 units are added up to
		/// supply_cap and the timestamp is set 280,000 ms before current so the partial unit
		/// carries on. Nothing changes until more than one unit has accrued.
		/// </summary>
		public int GetAvailableSupply(DateTime current)
		{
			long time = (long)(current - gameState.PlayerData.LastTimeOfCollectSupply).TotalMilliseconds;
			float supplyAccumulateFactor = GetInitBaseParameter(BaseUpgradeRef.Type.tc_generation_per_hour) / 3600000f;
			if ((float)time * supplyAccumulateFactor > 1.0)
			{
				float newSupplyAtTime = (float)gameState.PlayerData.SupplyCount + (float)time * supplyAccumulateFactor;
				gameState.PlayerData.SupplyCount = Math.Min((int)newSupplyAtTime, (int)GetInitBaseParameter(BaseUpgradeRef.Type.supply_cap));
				gameState.PlayerData.LastTimeOfCollectSupply = current.AddMilliseconds(Math.Round(-time % (1f / supplyAccumulateFactor)));
			}
			return gameState.PlayerData.SupplyCount;
		}

		/// <summary>
		/// Both steal percentages come from the BaseInfoRef row for the player's initial base tier.
		/// </summary>
		private float GetStolenPercentVault()
		{
			int tier = reference.GetInitBaseTier(gameState.Inventory.GetBaseUpgrades());
			BaseInfoRef baseInfoRef = reference.GetAll<BaseInfoRef>().Find((BaseInfoRef b) => b.tier == tier);
			return baseInfoRef.steal_from_vault;
		}

		private float GetStolenPercentSupply()
		{
			int tier = reference.GetInitBaseTier(gameState.Inventory.GetBaseUpgrades());
			BaseInfoRef baseInfoRef = reference.GetAll<BaseInfoRef>().Find((BaseInfoRef b) => b.tier == tier);
			return baseInfoRef.steal_from_supply;
		}

		/// <summary>
		/// The tier type returns the tier itself; other types go to the reference with the owned
		/// base upgrades.
		/// </summary>
		public float GetInitBaseParameter(BaseUpgradeRef.Type paramType)
		{
			int initBaseTier = reference.GetInitBaseTier(gameState.Inventory.GetBaseUpgrades());
			if (paramType == BaseUpgradeRef.Type.tier)
			{
				return initBaseTier;
			}
			return reference.GetInitBaseParameter(paramType, initBaseTier, gameState.Inventory.GetBaseUpgrades());
		}

		/// <summary>
		/// Unequips the weapon of the same type first so only one is equipped per type; does
		/// nothing when equipping is refused.
		/// </summary>
		public void EquipWeapon(string id)
		{
			if (gameState.Inventory.CanWeaponBeEquipped(id))
			{
				PlayerWeaponRef newWeaponRef = reference.Find<PlayerWeaponRef>(id);
				WeaponType weaponType = newWeaponRef.type;
				WeaponRef currentWeaponRef = GetEquippedWeaponByType(weaponType);
				if (currentWeaponRef != null)
				{
					gameState.Inventory.UnequipWeapon(currentWeaponRef.id);
				}
				gameState.Inventory.EquipWeapon(id);
				_callbackReceiver.OnEquipItem(id);
			}
		}

		/// <summary>
		/// Event AP and the win streak are reset before the placement reward is given.
		/// </summary>
		public PVPEventRewardRef PVPEventFinished(long rank, string eventName, DateTime now)
		{
			gameState.AP = 0;
			gameState.consecutiveWins = 0;
			PVPEventRewardRef reward = GetRewardForPlace(eventName, rank);
			if (reward != null)
			{
				GiveReward(reward, now);
			}
			return reward;
		}

		public List<PVPEventRewardRef> GetRewardsForEvent(string eventId)
		{
			return reference.Get<PVPEventRef>(eventId).rewards;
		}

		public void SetBragData(string opponentId, string mailId)
		{
			gameState.BragData.opponentId = opponentId;
			gameState.BragData.mailId = mailId;
		}

		public void ResetBragData()
		{
			gameState.BragData.Reset();
		}

		/// <summary>
		/// First reward whose place range contains place: with ranges 1-1 and 2-10, place 5 gets
		/// the second.
		/// </summary>
		public PVPEventRewardRef GetRewardForPlace(string eventId, long place)
		{
			return GetRewardsForEvent(eventId).Find((PVPEventRewardRef reward) => reward.place_from <= place && reward.place_to >= place);
		}

		private List<PVPEventRewardRef> GetRewardsForParticipating(string eventId, long scorePrev, long scoreCurrent)
		{
			// Thresholds above the previous score and up to the current one, so each is granted
			// once as the score rises past it.
			return GetRewardsForEvent(eventId).FindAll((PVPEventRewardRef reward) => reward.score > scorePrev && reward.score <= scoreCurrent);
		}

		/// <summary>
		/// SpecifyKind only relabels the time as UTC without shifting it. Entries with the same id
		/// are not merged, and GetWatchdogItem returns the first one added.
		/// </summary>
		public void AddWatchdogItem(string itemId, DateTime expirationTimeUtc)
		{
			expirationTimeUtc = DateTime.SpecifyKind(expirationTimeUtc, DateTimeKind.Utc);
			gameState.WatchdogItems.Add(new WatchdogItem
			{
				Id = itemId,
				ExpirationTime = expirationTimeUtc
			});
			_callbackReceiver.OnAddWatchdogItem(itemId);
		}

		public void RemoveWatchdogItems(string itemId)
		{
			gameState.WatchdogItems.RemoveAll((WatchdogItem w) => w.Id == itemId);
		}

		public WatchdogItem GetWatchdogItem(string itemId)
		{
			return gameState.WatchdogItems.Find((WatchdogItem wdi) => wdi.Id == itemId);
		}

		public int GetRefillEnergyPrice(bool full)
		{
			return GetPrice(GetRefillEnergyItem(full), CountableItem.Type.hc);
		}

		/// <summary>
		/// Price by the number of consecutive finds, held at the last entry: prices [0, 10, 20]
		/// with 5 finds gives 20. Free tutorial PvP costs 0.
		/// </summary>
		public int GetPvpFindPrice()
		{
			if (gameState.TutorialData.PVPIsFree())
			{
				return 0;
			}
			List<int> prices = GetPlayerLevelRef().pvp_find_prices_int;
			int index = gameState.consecutivePvpFinds;
			if (index >= prices.Count)
			{
				index = prices.Count - 1;
			}
			return prices[index];
		}

		public CountableItem.Type GetPvpFindCurrency()
		{
			return CountableItem.fromString(reference.GetString("pvp_find_currency"));
		}

		/// <summary>
		/// Maps the flag to the one-bar or full recharger id and finds its store item.
		/// </summary>
		public StoreItemRef GetRefillEnergyItem(bool full)
		{
			string storeItemId = CountableItem.id((!full) ? CountableItem.Type.one_energy_recharger : CountableItem.Type.full_energy_recharger);
			return GetStoreItemOf(storeItemId);
		}

		/// <summary>
		/// First store item for that item id, or null.
		/// </summary>
		public StoreItemRef GetStoreItemOf(string id)
		{
			return reference.GetAll<StoreItemRef>().Find((StoreItemRef itemRef) => itemRef.Get_item_id().Equals(id));
		}

		public int GetMaxEnergy()
		{
			return this.reference.GetInt("energy_max_bars");
		}

		/// <summary>
		/// Returns 0 unless both online flags are set; other methods read EnergyBars directly.
		/// </summary>
		public int GetEnergy()
		{
			if (!Boot.online || !Env.Online)
			{
				return 0;
			}
			return this.gameState.PlayerData.EnergyBars;
		}

		public int GetPlayerExp()
		{
			return gameState.PlayerData.Experience;
		}

		/// <summary>
		/// All bots minus those already completed as missions, lowest order first; null once every
		/// bot is done.
		/// </summary>
		public PVPWalledGardenBotRef GetCurrentWalledGardenBot()
		{
			List<PVPWalledGardenBotRef> botsAvailable = new List<PVPWalledGardenBotRef>(this.reference.GetAll<PVPWalledGardenBotRef>());
			gameState.PlayerData.CompletedMissions_02.ForEach(delegate(CompletedMissionData mission)
			{
				PVPWalledGardenBotRef bot = this.reference.Find<PVPWalledGardenBotRef>(mission.Id);
				if (bot != null)
				{
					botsAvailable.Remove(bot);
				}
			});
			botsAvailable.Sort((PVPWalledGardenBotRef x, PVPWalledGardenBotRef y) => x.order.CompareTo(y.order));
			if (botsAvailable.Count > 0)
			{
				return botsAvailable[0];
			}
			return null;
		}

		public OpponentStats CreateWalledGardenOpponent(PVPWalledGardenBotRef botRef)
		{
			OpponentBase baseData = new OpponentBase
			{
				UnitSetId = botRef.unit_set_id,
				Upgrades = new List<string>()
			};
			return new OpponentStats
			{
				name = string.Empty,
				level = botRef.level,
				victoryPoints = botRef.VP,
				baseData = baseData
			};
		}

		/// <summary>
		/// The opponent's side mirrors the player's, with the opponent's win taking the player's
		/// lose points and the other way round.
		/// </summary>
		public DuelData CreateWalledGardenDuelData(PVPWalledGardenBotRef botRef)
		{
			RewardRef rewardWin = reference.Get<RewardRef>(botRef.reward_id_win);
			RewardRef rewardLose = reference.Get<RewardRef>(botRef.reward_id_lose);
			return new DuelData
			{
				opponentRoomSetId = botRef.room_set_id,
				resultSelf = new DuelResultData
				{
					victoryPointsOnWin = rewardWin.vp,
					victoryPointsOnLose = rewardLose.vp,
					tcVaultRewardWin = rewardWin.tc
				},
				resultOpponent = new DuelResultData
				{
					victoryPointsOnWin = rewardLose.vp,
					victoryPointsOnLose = rewardWin.vp
				}
			};
		}

		/// <summary>
		/// Only for an active mission that is neither a walled-garden bot nor blocked for offers.
		/// The first wave set's Weapon1 being Assault marks it short, otherwise long, and that flag
		/// is combined with PVE.
		/// </summary>
		public CVAOfferRef GetCVAOffer(bool win)
		{
			MissionRef mission = reference.Find<MissionRef>(gameState.ActiveMissionID);
			if (mission != null && reference.Find<PVPWalledGardenBotRef>(mission.id) == null && !mission.block_cva)
			{
				bool missionIsAssault = mission.room_wave_sets.First().Weapon1 == WeaponType.Assault;
				List<CVAOfferRef> cvaOffers = GetAvailableCVAOffersByType((int)(CVAOfferRef.MissionType.PVE | (missionIsAssault ? CVAOfferRef.MissionType.PVEShort : CVAOfferRef.MissionType.PVELong)), win ? CVAOfferRef.MissionResultType.Win : CVAOfferRef.MissionResultType.Lose, CVAOfferRef.EnergyEventType.None);
				if (cvaOffers.Count > 0)
				{
					return cvaOffers.First();
				}
			}
			return null;
		}

		/// <summary>
		/// None during the tutorial. At zero energy, the full-lost offer is tried first and the
		/// repeat variant once it was viewed; otherwise the offer follows the opponent's first room
		/// set and the result.
		/// </summary>
		public CVAOfferRef GetCVAPVPOffer(bool win)
		{
			if (gameState.TutorialData.InProgress())
			{
				return null;
			}
			if (gameState.PlayerData.EnergyBars == 0)
			{
				CVAOfferRef.EnergyEventType energyEvent = ((!gameState.isFullEngergyCVAViewed) ? CVAOfferRef.EnergyEventType.FullLost : CVAOfferRef.EnergyEventType.FullLostRepeat);
				List<CVAOfferRef> fullEnergyOffers = GetAvailableCVAOffersByType((int)CVAOfferRef.MissionType.None, CVAOfferRef.MissionResultType.None, energyEvent);
				if (fullEnergyOffers.Count > 0)
				{
					return fullEnergyOffers.First();
				}
			}
			BaseRoomSetRef baseRoomSet = reference.Get<BaseRoomSetRef>(gameState.ActiveDuelData.opponentRoomSetId);
			bool enemyBaseAssault = baseRoomSet.roomSets.First().Weapon1 == WeaponType.Assault;
			List<CVAOfferRef> cvaOffers = GetAvailableCVAOffersByType((int)(CVAOfferRef.MissionType.PVP | (enemyBaseAssault ? CVAOfferRef.MissionType.PVPShort : CVAOfferRef.MissionType.PVPLong)), win ? CVAOfferRef.MissionResultType.Win : CVAOfferRef.MissionResultType.Lose, CVAOfferRef.EnergyEventType.None);
			if (cvaOffers.Count > 0)
			{
				return cvaOffers.First();
			}
			return null;
		}

		/// <summary>
		/// Energy type and result must match exactly and the mission types must share a bit, so PVE
		/// combined with PVEShort matches an offer flagged only PVEShort. Offers with a running
		/// watchdog entry are left out.
		/// </summary>
		public List<CVAOfferRef> GetAvailableCVAOffersByType(int missionType, CVAOfferRef.MissionResultType missionResultType, CVAOfferRef.EnergyEventType energyType)
		{
			List<CVAOfferRef> cVAOfferRefs = reference.GetAll<CVAOfferRef>();
			return cVAOfferRefs.FindAll((CVAOfferRef of) => of.energyEventType == energyType && ((int)of.missionType & missionType) != 0 && of.missionResult == missionResultType && GetWatchdogItem(of.id) == null);
		}

		/// <summary>
		/// Each zone key is resolved through GetString and compared with zoneId; an empty string
		/// means no match.
		/// </summary>
		public string GetCVAOfferIdByAdcolonyZoneId(string zoneId)
		{
			CVAOfferRef result = reference.GetAll<CVAOfferRef>().Find((CVAOfferRef of) => of.adColonyZoneIds.Any((string s) => reference.GetString(s) == zoneId));
			return (result != null) ? result.id : string.Empty;
		}

		public void GetCVAOfferReward(string offerId, DateTime now)
		{
			CVAOfferRef offerRef = reference.Find<CVAOfferRef>(offerId);
			if (offerRef != null)
			{
				RewardRef reward = reference.Find<RewardRef>(offerRef.rewardItemId);
				if (reward != null)
				{
					GiveReward(reward, now);
				}
			}
		}

		/// <summary>
		/// Depends only on a row for the pair having at least two points, whatever val is.
		/// </summary>
		public bool IsConvertionAvailable(ConversionRef.Type fromType, ConversionRef.Type toType, int val)
		{
			ConversionRef conversion = GetConversionRef(fromType, toType);
			return conversion != null && conversion.points.Count > 1;
		}

		/// <summary>
		/// Piecewise linear interpolation rounded up, using the segment that ends at the first
		/// point above val, or the last segment when none is above. Points (100→10) and (1000→50)
		/// with val 400 give ceil(40/900·300 + 10) = 24. Below the first point, the line starts
		/// from a new Point().
		/// </summary>
		public int GetConvertedValue(ConversionRef.Type fromType, ConversionRef.Type toType, int val)
		{
			ConversionRef conversion = GetConversionRef(fromType, toType);
			ConversionRef.Point start = null;
			ConversionRef.Point end = new ConversionRef.Point();
			for (int i = 0; i < conversion.points.Count; i++)
			{
				start = end;
				end = conversion.points[i];
				if (end.value > val)
				{
					break;
				}
			}
			int result = (int)Math.Ceiling((float)(end.result - start.result) / (float)(end.value - start.value) * (float)(val - start.value) + (float)start.result);
			return result;
		}

		/// <summary>
		/// First row matching both types, or null.
		/// </summary>
		private ConversionRef GetConversionRef(ConversionRef.Type fromType, ConversionRef.Type toType)
		{
			return reference.GetAll<ConversionRef>().Find((ConversionRef r) => r.from_type == fromType && r.to_type == toType);
		}
	}
}
