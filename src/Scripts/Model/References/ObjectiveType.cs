namespace Zenmetor.ContractKiller3.Model
{
	public enum ObjectiveType
	{
		KillAll,
		KillBoss,
		KillBossOnly,
		KillMinionsThenBoss,
		KillBossThenMinions,
		KillBossWithHeadshot,
		PlantBomb,
		DestroyObject
	}
}
