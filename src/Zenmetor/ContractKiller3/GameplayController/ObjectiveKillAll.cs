namespace Zenmetor.ContractKiller3
{
	public class ObjectiveKillAll : Objective
	{
		public int EnemiesKilled { get; private set; }
	}
}
