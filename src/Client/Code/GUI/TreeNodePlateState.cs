namespace Zenmetor.ContractKiller3
{
	// Where a tree node stands for the player; Inactive is a plate not set yet (or dimmed).
	public enum TreeNodePlateState
	{
		Inactive,
		LOCKED,
		AVAILABLE,
		EARNED
	}
}
