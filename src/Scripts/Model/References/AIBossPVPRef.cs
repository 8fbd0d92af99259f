/*
 * Holds PvP boss multipliers and, when the reference is cached, turns listOfBossLevels into one
 * BossLevelSettings entry per semicolon-separated group of comma-separated numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3.Model
{
    public class AIBossPVPRef : EntityRef
    {
        public class BossLevelSettings
        {
            public float max_power = 0f;
            public float aiming_time = 0f;
            public float flash_time = 0f;

            public BossLevelSettings(float power, float aiming_t, float flash_t)
            {
                max_power = power;
                aiming_time = aiming_t;
                flash_time = flash_t;
            }
        }

        public List<BossLevelSettings> boss_sets = new List<BossLevelSettings>();

        public float health_multiplier;
        public float damage_multiplier;

        public string listOfBossLevels;

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);

            // Empty segments from leading, trailing or doubled semicolons are dropped, and
            // listOfBossLevels must be non-null here.
            string[] levelConditions = listOfBossLevels.Split(';').Where(s => s.Length > 0).ToArray();
            boss_sets = new List<BossLevelSettings>();

            for (int i = 0; i < levelConditions.Length; i++)
            {

                // The invariant culture makes the decimal point a dot, and any non-numeric piece
                // makes float.Parse throw.
                var conditions = levelConditions[i].Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

                // For example, "100,2.5,0.8" yields max_power 100, aiming_time 2.5 and flash_time
                // 0.8. Groups with fewer than three numbers are skipped, and numbers past the
                // third are ignored.
                if (conditions.Length >= 3)
                {
                    var level = new BossLevelSettings(conditions[0], conditions[1], conditions[2]);

                    boss_sets.Add(level);   
                }
            }
        }
    }
}
