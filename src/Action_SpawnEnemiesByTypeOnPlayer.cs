/*
 * Spawns enemies by type on the nodes listed by a PlayerNodeAssignedSpawns component on the
 * player's current node, read afresh on each Perform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3;
using Environment = System.Environment;

namespace SS
{
	public class Action_SpawnEnemiesByTypeOnPlayer : Action_SpawnEnemiesByType
	{
		protected override List<EnemySpawnNode> GetSpawnNodes()
		{
			var node = Zenmetor.ContractKiller3.GameplayController.PlayerController.Protagonist.travelingBehaviour.CurrentNode;
			var assigned = node.GetComponent<PlayerNodeAssignedSpawns>();
			return assigned.SpawnNodes;
		}
	}
}
