namespace Zenmetor.ContractKiller3.Model
{
	// The mission outcomes a OneTimeOfferRef is shown after.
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
