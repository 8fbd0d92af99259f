namespace Zenmetor.ContractKiller3
{
	// The former DLC menu manager's state names, kept as names of DLCFlow's states.
	public static class DLCMenuManager
	{
		public static class State
		{
			public const Services.DLCFlow.State STATE_START = Services.DLCFlow.State.Start;
		}
	}
}
