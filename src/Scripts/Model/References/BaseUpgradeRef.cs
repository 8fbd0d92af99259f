namespace Zenmetor.ContractKiller3.Model
{
	public class BaseUpgradeRef : UpgradeRef
	{
		public enum Type
		{
			tier,
			vault_cap,
			supply_cap,
			tc_generation_per_hour
		}

		public Type parameter_type;
	}
}
