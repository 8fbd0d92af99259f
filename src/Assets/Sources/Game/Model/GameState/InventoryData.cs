/*
 * Serializable player inventory keyed by string ids: owned and equipped weapons, armor and base
 * unit sets, their upgrades, a base room set, countable item stacks and three currencies. The
 * equip methods accept only ids the inventory owns and silently do nothing otherwise. Soft and
 * hard currency are stored XOR-masked with a fixed constant on every channel except Google, so
 * reads and writes of their real values go through the Zalvodor currency properties. The Zalvodor
 * list methods hand out and accept the live collections. SortById puts the lists in a fixed order
 * so that equal inventories encode the same way.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class InventoryData
    {
        /// <summary>
        /// RemoveArmor, Clear and ZalvodorClear set this to string.Empty when the worn armor goes.
        /// </summary>
        [SerializeField] private string _equippedArmorId;

        /// <summary>
        /// Several weapons can be equipped at once; EquipWeapon adds an id only if it is owned and
        /// not already present.
        /// </summary>
        [SerializeField] private List<string> _equippedWeaponIds = new List<string>();

        /// <summary>
        /// AddWeapon appends without a duplicate check; CanWeaponBeAdded is the separate test for
        /// that.
        /// </summary>
        [SerializeField] private List<string> _weapons = new List<string>();

        [SerializeField] private List<string> _weaponUpgrades = new List<string>();

        /// <summary>
        /// Holds a single id, so only one base unit set is equipped at a time.
        /// </summary>
        [SerializeField] private string _equippedBaseUnitSet;

        [SerializeField] private List<string> _baseUnitSets = new List<string>();

        [SerializeField] private List<string> _baseUnitSetsUpgrades = new List<string>();

        [SerializeField] private string _baseRoomSet;

        /// <summary>
        /// Soft and hard values here are raw storage, masked on non-Google channels; the third
        /// currency is always stored as is.
        /// </summary>
        [SerializeField] private int _hardCurrency;
        [SerializeField] private int _softCurrency;
        [SerializeField] private int _thirdCurrency;

        /// <summary>
        /// Maps an item id to its count; an id that is missing reads as 0 through
        /// GetCountableItemCount.
        /// </summary>
        [SerializeField] private Dictionary<string, int> _countableItems = new Dictionary<string, int>();

        [SerializeField] private List<ArmorData> _armors = new List<ArmorData>();

        public IEnumerable<string> GetEquippedWeaponIds()
        {
            return _equippedWeaponIds;
        }

        public IEnumerable<string> GetAllWeapons()
        {
            return _weapons;
        }

        /// <summary>
        /// Returns false for an already equipped id even if it is owned, so equipping the same
        /// weapon twice does nothing.
        /// </summary>
        public bool CanWeaponBeEquipped(string id)
        {
            if (_equippedWeaponIds.Contains(id)) {
                return false;
            }
            return HasWeapon(id);
        }

        public void EquipWeapon(string id)
        {
            if (CanWeaponBeEquipped(id))
            {
                _equippedWeaponIds.Add(id);
            }
        }

        public void UnequipWeapon(string id)
        {
            _equippedWeaponIds.Remove(id);
        }

        public bool HasWeapon(string id)
        {
            return _weapons.Contains(id);
        }

        public void AddWeapon(string id)
        {
            _weapons.Add(id);
        }

        public void ClearWeaponUpgrades()
        {
            _weaponUpgrades.Clear();
        }

        public void AddWeaponUpgrade(string id)
        {
            _weaponUpgrades.Add(id);
        }

        /// <summary>
        /// Returns the live list, so any changes the caller makes alter the inventory.
        /// </summary>
        public List<string> GetWeaponUpgrades()
        {
            return _weaponUpgrades;
        }

        public List<string> GetAllUpgrades()
        {
            // Builds a new list with weapon upgrades first and base upgrades after, so changing it
            // leaves the inventory untouched.
            var list = new List<string>(_weaponUpgrades);
            list.AddRange(_baseUnitSetsUpgrades);
            return list;
        }

        public bool CanWeaponBeAdded(string id)
        {
            return !HasWeapon(id);
        }

        public bool CanBaseUnitSetBeEquipped(string id)
        {
            if (_equippedBaseUnitSet == id)
                return false;
            return HasUnitSet(id);
        }

        public void EquipBaseUnitSet(string id)
        {
            if (CanBaseUnitSetBeEquipped(id))
            {
                _equippedBaseUnitSet = id;
            }
        }

        public void AddBaseUnitSet(string id)
        {
            _baseUnitSets.Add(id);
        }

        public void SetAndEquipBaseUnitSet(string id)
        {
            // Order matters here. EquipBaseUnitSet refuses ids that are not owned, so the set must
            // be added first. Clearing beforehand leaves it as the only owned set.
            _baseUnitSets.Clear();
            AddBaseUnitSet(id);
            EquipBaseUnitSet(id);
        }

        public void AddBaseUpgrade(string id)
        {
            _baseUnitSetsUpgrades.Add(id);
        }

        public void SetBaseRoomSet(string id)
        {
            _baseRoomSet = id;
        }

        public List<string> GetBaseUpgrades()
        {
            return _baseUnitSetsUpgrades;
        }

        public bool CanBaseUnitSetBeAdded(string id)
        {
            return !HasUnitSet(id);
        }

        public void ClearCountable()
        {
            // The keys are copied first because writing entries while enumerating the dictionary
            // itself would invalidate the enumerator. Entries stay in place with count 0 rather
            // than being removed.
            List<string> keys = new List<string>(_countableItems.Keys);

            foreach (string key in keys) {
                _countableItems[key] = 0;
            }
        }

        public void AddCountableItem(CountableItem.Type itemType, int amount)
        {
            string id = CountableItem.id(itemType);
            AddCountableItem(id, amount);
        }

        public void AddCountableItem(string id, int amount)
        {
            // Example: adding 3 of a new id stores 3, and adding 2 more gives 5. Negative amounts
            // are added the same way.
            if (_countableItems.ContainsKey(id)) {
                _countableItems[id] = _countableItems[id] + amount;
            } else {
                _countableItems.Add(id, amount);
            }
        }

        public void RemoveEquippedArmor()
        {
            RemoveArmor(_equippedArmorId);
        }

        public void RemoveArmor(string id)
        {
            ArmorData armor = GetArmor(id);
            if (armor != null) {
                _armors.Remove(armor);
                if (id == _equippedArmorId) {
                    _equippedArmorId = string.Empty;
                }
            }
        }

        public void AddArmor(ArmorData data)
        {
            // If the id already exists, the stored record is reset and the passed object is
            // dropped, so later changes to data do not reach the inventory.
            ArmorData armor = GetArmor(data.Id);
            if (armor != null) //If data already exist than just reset it
            {
                armor.Reset();
            } else //If not add it
            {
                _armors.Add(data);
            }
        }

        public void ClearCurrency()
        {
            _softCurrency = 0;
            _hardCurrency = 0;
            _thirdCurrency = 0;
        }

        public int ZalvodorSoftCurrency
        {
            // On non-Google channels the raw field holds value XOR the constant, and the same XOR
            // on read restores the value, since (v ^ k) ^ k = v. The channel must be the same when
            // writing and when reading for the value to round-trip.
            get { return AGlucnTools.Settings.GetChannel() == GlucnChannelType.Google ? _softCurrency : _softCurrency ^ (int)45789615; }
            set { if (AGlucnTools.Settings.GetChannel() != GlucnChannelType.Google)
                    _softCurrency = value ^ (int)45789615;
                else
                    _softCurrency = value;
            }
        }

        /// <summary>
        /// Raw field access with no masking, for copying stored values exactly as they are.
        /// </summary>
        public int ZalvodorOrgSoftCurrency
        {
            get { return _softCurrency; }
            set { _softCurrency = value; }
        }

        public int ZalvodorHardCurrency
        {
            get { return AGlucnTools.Settings.GetChannel() == GlucnChannelType.Google ? _hardCurrency : _hardCurrency ^ (int) 45789615; }
            set { if (AGlucnTools.Settings.GetChannel() != GlucnChannelType.Google)
                    _hardCurrency = value ^ (int)45789615;
                else
                    _hardCurrency = value;
            }
        }

        public int ZalvodorOrgHardCurrency
        {
            get { return _hardCurrency; }
            set { _hardCurrency = value; }
        }

        public int SoftCurrency
        {
            // Returns the unmasked value; the private setter discards anything it is given.
            get { return ZalvodorSoftCurrency; }
            private set { }
        }

        public int HardCurrency
        {
            get { return ZalvodorHardCurrency; }
            private set { }
        }

        public int ThirdCurrency
        {
            get { return _thirdCurrency; }
            set { _thirdCurrency = value; }
        }

        public void AddSoftCurrency(int amount)
        {
            // Reads the unmasked value, adds to it and writes it back masked, all through the
            // property.
            ZalvodorSoftCurrency += amount;
        }

        public void AddHardCurrency(int amount)
        {
            ZalvodorHardCurrency += amount;
        }

        public void AddThirdCurrency(int amount)
        {
            _thirdCurrency += amount;
        }

        public void ConsumeThirdCurrency(int amount)
        {
            _thirdCurrency -= amount;
        }

        public void ConsumeSoftCurrency(int amount)
        {
            // Subtracts with no lower bound, so the balance can go negative; the other Consume
            // methods work the same way.
            ZalvodorSoftCurrency -= amount;
        }

        public void ConsumeHardCurrency(int amount)
        {
            ZalvodorHardCurrency -= amount;
        }

        public int GetCountableItemCount(string id)
        {
            int itemCount = 0;
            // TryGetValue leaves 0 when the id is absent, so unknown items count as zero.
            _countableItems.TryGetValue(id, out itemCount);
            return itemCount;
        }

        public ArmorData GetArmor(string id)
        {
            // Returns the first armor with that id, or null when none matches.
            return _armors.Find(a => a.Id == id);
        }

        public ArmorData GetEquippedArmor()
        {
            return GetArmor(_equippedArmorId);
        }

        public bool HasItem(string id)
        {
            // Upgrades and countable items are not counted as items here.
            return HasArmor(id) || HasWeapon(id) || HasUnitSet(id);
        }

        public bool HasUpgrade(string id)
        {
            return GetAllUpgrades().Contains(id);
        }

        /// <summary>
        /// Covers armor and weapons only; the equipped base unit set is not checked.
        /// </summary>
        public bool IsItemEquipped(string id)
        {
            if (_equippedArmorId == id)
            {
                return true;
            }
            if (_equippedWeaponIds.Contains(id))
            {
                return true;
            }
            return false;
        }

        public bool CanArmorBeEquipped(string id)
        {
            // Unlike weapons, re-equipping the worn armor is allowed, because only ownership is
            // checked.
            return HasArmor(id);
        }

        public void EquipArmor(string id)
        {
            if (CanArmorBeEquipped(id))
            {
                _equippedArmorId = id;
            }
        }

        public void ConsumeItem(string id, int count)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that was never added,
            // and the count may go below zero.
            _countableItems[id] = _countableItems[id] - count;
        }

        public void ClearWeapons()
        {
            _equippedWeaponIds.Clear();
            _weapons.Clear();
            _weaponUpgrades.Clear();
        }

        public string GetBaseRoomSet()
        {
            return _baseRoomSet;
        }

        public string GetEquippedBaseUnitSet()
        {
            return _equippedBaseUnitSet;
        }

        /// <summary>
        /// Resets every field to empty or zero, including base items and currencies.
        /// </summary>
        public void Clear()
        {
            _equippedWeaponIds.Clear();
            _weapons.Clear();
            _weaponUpgrades.Clear();
            _baseRoomSet = string.Empty;
            _baseUnitSets.Clear();
            _baseUnitSetsUpgrades.Clear();
            _hardCurrency = 0;
            _softCurrency = 0;
            _thirdCurrency = 0;
            _countableItems.Clear();
            _armors.Clear();
            _equippedArmorId = string.Empty;
            _equippedBaseUnitSet = string.Empty;
        }

        public void ZalvodorClear()
        {
            // Resets only weapons, weapon upgrades, countable items and armor; base unit sets,
            // base upgrades, the room set and the currencies are kept.
            _equippedWeaponIds.Clear();
            _weapons.Clear();
            _weaponUpgrades.Clear();
            _countableItems.Clear();
            _armors.Clear();
            _equippedArmorId = string.Empty;
        }

        /// <summary>
        /// Stores the given collections themselves, not copies, so the caller and the inventory
        /// share them afterwards.
        /// </summary>
        public void ZalvodorSet(List<string> equippedWeaponIds, List<string> weapons, List<string> weaponUpgrades, Dictionary<string, int> countableItems, List<ArmorData> armors, string equippedArmorId)
        {
            _equippedWeaponIds = equippedWeaponIds;
            _weapons = weapons;
            _weaponUpgrades = weaponUpgrades;
            _countableItems = countableItems;
            _armors = armors;
            _equippedArmorId = equippedArmorId;
        }

        /// <summary>
        /// Each of these returns the live field and pairs with ZalvodorSet to move inventory
        /// contents out and back in.
        /// </summary>
        public List<string> ZalvodorEquippedWeaponIds() { return _equippedWeaponIds; }
        public List<string> ZalvodorWeapons() { return _weapons; }
        public Dictionary<string, int> ZalvodorCountableItems() { return _countableItems; }
        public List<ArmorData> ZalvodorArmor() { return _armors; }
        public string ZalvodorEquippedArmorId() { return _equippedArmorId; }

        private int CompareArmorData(ArmorData x, ArmorData y)
        {
            // string.CompareTo compares using the current culture.
            return x.Id.CompareTo(y.Id);
        }

        private bool HasUnitSet(string id)
        {
            return _baseUnitSets.Contains(id);
        }

        public bool HasArmor(string id)
        {
            return GetArmor(id) != null;
        }

        /// <summary>
        /// Sorting gives a fixed order, so equal inventories serialize identically; countable items
        /// and scalar fields are left as they are.
        /// </summary>
        public void SortById()
        {
            _equippedWeaponIds.Sort();
            _weapons.Sort();
            _weaponUpgrades.Sort();
            _baseUnitSets.Sort();
            _baseUnitSetsUpgrades.Sort();
            _armors.Sort(CompareArmorData);
        }

        #region logger

        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("GlobalLogger.GameState.Inventory");
            }
        }

        #endregion logger
    }
}
