// Stand-in for GlucnDebug (vendor's Android Java bridge tools): its log lines go to the engine's console.
using UnityEngine;

public static class GlucnDebug
{
	public static void LogDebug(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
