using UnityEngine;

// Logs what the game runs on, once at boot.
public static class SysInfoLogger
{
	public static void LogSysInfo()
	{
		Debug.Log(string.Format("[SysInfo] os: {0}, cpus: {1}, screen: {2}x{3}, device: {4}",
			System.Environment.OSVersion, System.Environment.ProcessorCount, Screen.width, Screen.height, SystemInfo.deviceUniqueIdentifier));
	}
}
