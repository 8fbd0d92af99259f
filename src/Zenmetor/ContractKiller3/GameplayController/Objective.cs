using Zenmetor.ContractKiller3.GameplayController;

namespace Zenmetor.ContractKiller3
{
	// A mission objective; Result stays None unless the objective was lost.
	public class Objective
	{
		public ObjectiveResult Result { get; protected set; }
	}
}
