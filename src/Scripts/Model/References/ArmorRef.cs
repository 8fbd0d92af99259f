namespace Zenmetor.ContractKiller3.Model
{
	public class ArmorRef : EntityRef, IAlwaysAddableRef
	{
		public int durability;
		public float damage_reduction;
	}
}
