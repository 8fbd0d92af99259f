namespace Zenmetor.ContractKiller3
{
	// Logs the steps of the boot sequence.
	public static class LoadingLogger
	{
		public static void Info(string message)
		{
			UnityEngine.Debug.Log("[Loading] " + message);
		}
	}
}
