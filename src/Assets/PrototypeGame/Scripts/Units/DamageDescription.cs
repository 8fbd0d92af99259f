namespace Zenmetor.ContractKiller3
{
	// One hit's damage: how much health it takes.
	public class DamageDescription
	{
		public float amount;

		public DamageDescription(float amount)
		{
			this.amount = amount;
		}
	}
}
