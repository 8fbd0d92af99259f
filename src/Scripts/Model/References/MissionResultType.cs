namespace Zenmetor.ContractKiller3.Model
{
	public enum MissionResultType
	{
		Any,
		Win,
		LoseAny,
		LoseForfeit,
		LoseDeath,
		LoseTime
	}
}
