namespace Zenmetor.ContractKiller3
{
	// The health of an explosive object; it blows up when it reaches zero.
	public class ExplosiveDestructible : Zenmetor.Destructible.Destructible
	{
		protected override void OnDied(Zenmetor.Destructible.IWeapon weapon, Zenmetor.Destructible.Hitable hitable)
		{
			Destroy(gameObject);
		}
	}
}
