namespace Zenmetor.ContractKiller3
{
	// Whether the game booted with a network connection (the online pair of services is running).
	public static class Boot
	{
		public static bool online;
	}
}
