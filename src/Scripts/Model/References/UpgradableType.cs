namespace Zenmetor.ContractKiller3.Model
{
	public enum UpgradableType
	{
		door_lock
	}
}
