namespace Zenmetor.ContractKiller3
{
	// A node where enemies of the room are spawned.
	public class EnemySpawnNode : UnitNode
	{
	}
}
