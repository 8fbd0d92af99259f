namespace Zenmetor.ContractKiller3
{
	// Marks the store screens that sell items.
	public interface IPurchaisingScreen
	{
	}
}
