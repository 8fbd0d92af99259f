namespace Zenmetor.ContractKiller3.Model
{
	public enum MissionType
	{
		story,
		boss,
		trial
	}
}
