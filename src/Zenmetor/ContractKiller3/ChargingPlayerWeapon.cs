namespace Zenmetor.ContractKiller3
{
	// A weapon that stores up to max_charges shots before it fires (the Tesla rifle).
	public class ChargingPlayerWeapon : PlayerWeapon
	{
		public int max_charges;
	}
}
