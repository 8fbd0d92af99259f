namespace Zenmetor.ContractKiller3
{
	// Where a unit stands.
	public class UnitPlacingBehaviour
	{
		public UnitNode CurrentNode;
	}
}
