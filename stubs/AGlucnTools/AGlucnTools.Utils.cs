// Stand-in for AGlucnTools.Utils (vendor's Android Java bridge tools): a device with no network connection and no SIM card; toasts go to the log.
using UnityEngine;

public static partial class AGlucnTools
{
	public static class Utils
	{
		public static string GetNetworkStatus()
		{
			return string.Empty;
		}

		public static string GetSimCardType()
		{
			return string.Empty;
		}

		public static void ShowToastMessage(string message)
		{
			Debug.Log("[Toast] " + message);
		}
	}
}
