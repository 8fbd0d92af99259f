// Stand-in for a local notification of ANotificationManager (vendor's Android Java bridge tools).
using System;

public static partial class ANotificationManager
{
	public class Notification
	{
		public DateTime fireTimeUtc;
		public string message;
		public string uri;
	}
}
