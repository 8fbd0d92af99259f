using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The enemy spawn nodes that belong to a player node.
	public class PlayerNodeAssignedSpawns : MonoBehaviour
	{
		public List<EnemySpawnNode> SpawnNodes = new List<EnemySpawnNode>();
	}
}
