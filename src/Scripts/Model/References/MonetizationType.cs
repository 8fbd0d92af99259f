namespace Zenmetor.ContractKiller3.Model
{
	public enum MonetizationType
	{
		Any,
		Yes,
		No
	}
}
