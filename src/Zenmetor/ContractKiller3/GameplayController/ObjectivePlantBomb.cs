namespace Zenmetor.ContractKiller3.GameplayController
{
	public class ObjectivePlantBomb : Objective
	{
		public int BombsPlanted { get; private set; }
	}
}
