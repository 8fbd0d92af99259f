namespace Zenmetor.ContractKiller3.Model
{
	public enum WeaponType
	{
		None,
		Assault,
		Sniper,
		Heavy,
		Energy,
		Pistol,
		Rifle,
		SMG
	}
}
