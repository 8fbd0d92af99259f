// Stand-in for zenmetor.Gluon.Logger (vendor's Gluon server SDK): writes the SDK's log lines to the engine's console.
namespace zenmetor.Gluon
{
	public static class Logger
	{
		internal static void Write(LogLevel level, string message)
		{
			string line = "[Gluon] " + message;
			if (level == LogLevel.LOG_LEVEL_ERROR)
			{
				UnityEngine.Debug.LogError(line);
			}
			else if (level == LogLevel.LOG_LEVEL_WARN)
			{
				UnityEngine.Debug.LogWarning(line);
			}
			else
			{
				UnityEngine.Debug.Log(line);
			}
		}
	}
}
