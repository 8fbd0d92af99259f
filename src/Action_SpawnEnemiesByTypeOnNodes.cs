/*
 * Spawns enemies by type on the spawn nodes assigned in the inspector, and returns that list as it
 * stands each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;
using Environment = System.Environment;

namespace SS
{
    public class Action_SpawnEnemiesByTypeOnNodes : Action_SpawnEnemiesByType
    {
        public List<EnemySpawnNode> SpawnNodes;

        protected override List<EnemySpawnNode> GetSpawnNodes()
        {
            return SpawnNodes;
        }
    }
}
