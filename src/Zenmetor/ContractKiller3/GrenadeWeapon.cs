namespace Zenmetor.ContractKiller3
{
	// A thrown consumable weapon.
	public class GrenadeWeapon : PlayerWeapon
	{
	}
}
