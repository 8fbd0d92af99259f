namespace Zenmetor.ContractKiller3.Model
{
	public class ShieldRef : EntityRef, IAlwaysAddableRef
	{
		public int duration;
	}
}
