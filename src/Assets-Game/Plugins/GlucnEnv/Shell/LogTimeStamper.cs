using System;
using System.Globalization;

// The log formatter Env installs at boot: puts the UTC time in front of each line.
public class LogTimeStamper
{
	public string Format(string message)
	{
		return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message;
	}
}
