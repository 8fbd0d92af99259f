using UnityEngine;

// The maker's in-game debug console: its lines go to the log.
public static class InternalConsole
{
	public static void Log(string source, string message)
	{
		Debug.Log(source + ": " + message);
	}
}
