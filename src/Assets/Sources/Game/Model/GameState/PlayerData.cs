/*
 * Serializable player progression record: completed-mission lists, spending counters, energy,
 * supply, win and loss counts and timestamps, plus a string-to-string custom data store. The
 * custom data accessors recreate the dictionary if it is null and log an error, and they return an
 * empty string for missing keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class PlayerData
    {
        public string CurrentEventName;
        public int CurrentVIPEventHCSpent;
        public List<string> PendingVIPEventRewards = new List<string>();
        public DateTime LastLeaderboardSync;
        public List<string> ActiveLeaderboards = new List<string>();
        /// <summary>
        /// The two completed-mission lists sit side by side, and the version converters clear both
        /// together.
        /// </summary>
        public List<string> CompletedMissions = new List<string>();
        public List<CompletedMissionData> CompletedMissions_02 = new List<CompletedMissionData>();
        [SerializeField] private Dictionary<string, string> _zalvodorCustomData = new Dictionary<string, string>();
        
        public int Experience;
        public int IAPsPurchased;
        public float RealMoneySpent;

        public int EnergyBars;
        public DateTime LastEnergyWaistOrRestore;


        public int SupplyCount;
        public DateTime LastTimeOfCollectSupply;

        public int Wins;
        public int Loses;

        public DateTime pvpUnBlockTime;

        public DateTime baseAttackedMaxTimeOfFinish;

        public Dictionary<string, string> ZalvodorCustomData
        {
            get
            {
                return _zalvodorCustomData;
            }

            set
            {
                _zalvodorCustomData = value;
            }
        }

        /// <summary>
        /// Removes every custom data key, whereas ClearCustomData keeps the keys and empties their
        /// values.
        /// </summary>
        public void Clear()
        {
            _zalvodorCustomData.Clear();
        }

        public void ClearCustomData() {
            // The keys are copied so that values can be overwritten without enumerating the
            // dictionary being changed.
            List<string> keys = new List<string>(_zalvodorCustomData.Keys);
            foreach (string key in keys)
            {
                _zalvodorCustomData[key] = string.Empty;
            }
        }

        public void SetCustomData(string key, string value)
        {
            // The field can be null, for example after the setter receives null, so it is
            // recreated empty before use.
            if (this._zalvodorCustomData == null) {
                this._zalvodorCustomData = new Dictionary<string, string>();
                UnityEngine.Debug.LogError("SetDailyBonusData init bonus data");
            }

            if (this._zalvodorCustomData.ContainsKey(key))
            {
                this._zalvodorCustomData[key] = value;
            } else {
                this._zalvodorCustomData.Add(key, value);
            }
        }

        public string GetCustomData(string id)
        {
            if (this._zalvodorCustomData == null) 
            {
                this._zalvodorCustomData = new Dictionary<string, string>();
                UnityEngine.Debug.LogError("GetDailyBonusData init bonus data");
                // Unlike SetCustomData, a read also saves the offline game after recreating the
                // store.
                EnvComponent.Instance.SaveOfflineGame();
            }

            string value;
            if (!this._zalvodorCustomData.TryGetValue(id, out value))
            {
                // A missing key reads as an empty string, the same as a key that ClearCustomData
                // has emptied.
                value = string.Empty;
            }
            return value;
        }
    }
}
