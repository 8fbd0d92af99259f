/*
 * Turns designer records of enemy class and count into concrete enemy ids for the spawn base
 * class, and leaves the choice of spawn nodes to subclasses. Init builds a cache of all defensive
 * unit references grouped by class, and Release drops it. Each requested enemy is resolved on its
 * own: the two boss classes come from mission data, and every other class is matched to the
 * mission's enemy level with a random pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;
using Environment = System.Environment;

namespace SS
{
    public abstract class Action_SpawnEnemiesByType : Action_Spawn
    {
        [Serializable]
        public class EnemySpawnRecord
        {
            public string EnemyClass;
            public int Count;
        }

        public List<EnemySpawnRecord> SpawnRecords = new List<EnemySpawnRecord>();

        /// <summary>
        /// Maps enemyClass to every reference of that class, kept in the order the reference store
        /// returned them.
        /// </summary>
        private Dictionary<string, List<DefensiveUnitRef>> _classesCache;

        public override void Init()
        {
            base.Init();
            FillClassesCache();
        }

        public override void Release()
        {
            ReleaseClassesCache();
            base.Release();
        }

        public override List<string> GetEnemyTypes()
        {
            List<string> enemyTypes = new List<string>();

            // Expands each record Count times. For example, {grunt, 2} and {boss, 1} give three
            // ids, and the two grunt ids may differ because each is picked separately.
            foreach (EnemySpawnRecord record in SpawnRecords)
            {
                for (int i = 0; i < record.Count; ++i)
                {
                    enemyTypes.Add(GetEnemyId(record.EnemyClass));
                }
            }

            return new List<string>(enemyTypes);
        }

        private string GetEnemyId(string enemyClass)
        {
            switch (enemyClass)
            {
                case "boss":
                    return GetEnemyId_Boss(enemyClass);
                
                case "sniper_boss_pvp":
                    return GetEnemyId_PVPBoss(enemyClass);

                default:
                    return GetEnemyId_Ordinary(enemyClass);
            }
        }

        private string GetEnemyId_Ordinary(string enemyClass)
        {
            // Rebuilds the cache when this is called outside the Init/Release window.
            if (_classesCache == null)
            {
                FillClassesCache();
            }

            // An enemyClass with no references makes this dictionary lookup throw.
            List<DefensiveUnitRef> defUnitRefs = _classesCache[enemyClass];

            // The first reference's upgradable_type decides which level the mission reports for
            // the whole class.
            int enemyLevel = PrototypeGame.Mission.GetEnemyLevel(defUnitRefs[0].upgradable_type);

            var defUnitRefsFiltered = defUnitRefs.FindAll(defUnitRef => defUnitRef.level == enemyLevel);

            // If there is no matching level enemy - add closest enemy to the required lower level and random enemy
            if (defUnitRefsFiltered.Count == 0)
            {
                UnityEngine.Debug.LogError("unable to find unit with matching level "+enemyClass + " level " + enemyLevel);
                // Example: levels 1, 2 and 4 with enemyLevel 3 give no exact match. FindLast takes
                // the last reference at or below 3 in list order (level 2 here), and the first
                // reference is added as well, so the pick is between those two.
                var lowerLevelDefUnitRef = defUnitRefs.FindLast(defUnit => defUnit.level <= enemyLevel);

                if (lowerLevelDefUnitRef != null)
                {
                    defUnitRefsFiltered.Add(lowerLevelDefUnitRef);
                }
                defUnitRefsFiltered.Add(defUnitRefs[0]);
            }

            // Random.Range with int arguments excludes the upper bound, so every entry of the
            // filtered list is equally likely.
            return defUnitRefsFiltered[UnityEngine.Random.Range(0, defUnitRefsFiltered.Count)].id;
        }

        private string GetEnemyId_Boss(string enemyClass)
        {
            return PrototypeGame.Mission.Ref.boss_minds[0];
        }

        private string GetEnemyId_PVPBoss(string enemyClass)
        {
            // Falls back to a fixed id when no mission or PvP boss data is set.
            if (PrototypeGame.Mission == null || 
                PrototypeGame.Mission.pvpBossData == null)
            {
                return "boss_pvp_sniper_1";
            }
            return PrototypeGame.Mission.pvpBossData.boss_minds[0];
        }

        public void FillClassesCache()
        {
            if (_classesCache != null)
            {
                return;
            }

            _classesCache = new Dictionary<string, List<DefensiveUnitRef>>();

            List<DefensiveUnitRef> defUnits = Env.play.reference.GetAll<DefensiveUnitRef>();

            foreach (var defUnit in defUnits)
            {
                List<DefensiveUnitRef> defUnitsByClass;

                if (!_classesCache.TryGetValue(defUnit.enemyClass, out defUnitsByClass))
                {
                    defUnitsByClass = new List<DefensiveUnitRef>();
                    _classesCache.Add(defUnit.enemyClass, defUnitsByClass);
                }

                defUnitsByClass.Add(defUnit);
            }
        }

        public void ReleaseClassesCache()
        {
            _classesCache.Clear();
            _classesCache = null;
        }
    }
}
