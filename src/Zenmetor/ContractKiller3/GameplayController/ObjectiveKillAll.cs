namespace Zenmetor.ContractKiller3.GameplayController
{
	public class ObjectiveKillAll : Objective
	{
		public int EnemiesKilled { get; private set; }
	}
}
