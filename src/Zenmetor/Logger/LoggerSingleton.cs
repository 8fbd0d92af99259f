// The maker's per-area logger: each area declares `class Logger : LoggerSingleton<Logger>` and names itself.
public class LoggerSingleton<T> where T : LoggerSingleton<T>
{
	string loggerName;

	protected void SetLoggerName(string name)
	{
		loggerName = name;
	}
}
