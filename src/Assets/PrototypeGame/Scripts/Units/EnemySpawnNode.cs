namespace Zenmetor.ContractKiller3
{
	// A node where enemies of the room are spawned, on a frontline and in a zone of the room.
	public class EnemySpawnNode : UnitNode
	{
		public int Frontline;
		public int Zone;
	}
}
