/*
 * Base for spawning actions. Perform asks the subclass for a list of enemy ids and a list of spawn
 * nodes, then passes both to the spawner together with the owning room and the war-state flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public abstract class Action_Spawn : Action
    {
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("SS.Action_Spawn");
            }
        }
        
        /// <summary>
        /// Passed to the spawner as is; it defaults to true.
        /// </summary>
        public bool SpawnInWarState = true;

        public override void Init()
        {
            base.Init();
        }
        
        public override void Release()
        {
            base.Release();
        }
        
        public override void Perform()
        {
            Spawn(GetEnemyTypes(), GetSpawnNodes());
        }
        
        private void Spawn(List<string> enemyTypes, List<Zenmetor.ContractKiller3.EnemySpawnNode> spawnNodes)
        {
            Zenmetor.ContractKiller3.Spawner.Create(enemyTypes, spawnNodes, Room, SpawnInWarState);
        }
        
        public abstract List<string> GetEnemyTypes ();
        protected abstract List<Zenmetor.ContractKiller3.EnemySpawnNode> GetSpawnNodes ();
    }
}
