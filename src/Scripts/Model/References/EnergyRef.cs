namespace Zenmetor.ContractKiller3.Model
{
	public class EnergyRef : EntityRef, IAlwaysAddableRef, ICountableRef
	{
		public int restored_energy_count;
	}
}
