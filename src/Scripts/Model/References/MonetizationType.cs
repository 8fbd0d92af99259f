namespace Zenmetor.ContractKiller3.Model
{
	// Whether a OneTimeOfferRef is for players who have paid (Yes), have not (No), or both (Any).
	public enum MonetizationType
	{
		Any,
		Yes,
		No
	}
}
