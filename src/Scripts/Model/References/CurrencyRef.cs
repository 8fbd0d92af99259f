namespace Zenmetor.ContractKiller3.Model
{
	public class CurrencyRef : EntityRef, IAlwaysAddableRef
	{
	}
}
