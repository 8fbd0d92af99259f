/// <summary>
/// A singleton logger whose only setup is naming itself GlobalLogger.
/// </summary>
public class GlobalLogger : LoggerSingleton<GlobalLogger>
{
    public GlobalLogger()
    {
        SetLoggerName("GlobalLogger");
    }
}
