namespace Zenmetor.ContractKiller3
{
	public class ObjectivePlantBomb : Objective
	{
		public int BombsPlanted { get; private set; }
	}
}
