namespace Zenmetor.ContractKiller3
{
	// The player's own unit.
	public class PlayerUnit : Unit
	{
	}
}
