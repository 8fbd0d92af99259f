namespace Zenmetor.ContractKiller3.AI.Humanoid
{
	public enum WeaponGrip
	{
	}
}
