/*
 * Spawns enemies by type on every EnemySpawnNode under Parent, including Parent itself. The nodes
 * are gathered once in Init, after the base class has built its cache, and cleared in Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;
using Environment = System.Environment;

namespace SS
{
	public class Action_SpawnEnemiesByTypeOnSet : Action_SpawnEnemiesByType
	{
		public Transform Parent;
		
		private List<EnemySpawnNode> _spawnNodes;

		public override void Init()
		{
			base.Init();
			_spawnNodes = new List<EnemySpawnNode>(Parent.GetComponentsInChildren<EnemySpawnNode>());
		}
		
		public override void Release()
		{
			_spawnNodes = null;
			base.Release();
		}
		
		protected override List<EnemySpawnNode> GetSpawnNodes()
		{
			return _spawnNodes;
		}
	}
}
