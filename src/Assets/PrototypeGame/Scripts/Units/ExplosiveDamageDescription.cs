namespace Zenmetor.ContractKiller3
{
	// Damage dealt by a blast (rocket, grenade, mine).
	public class ExplosiveDamageDescription : DamageDescription
	{
		public ExplosiveDamageDescription(float amount) : base(amount)
		{
		}
	}
}
