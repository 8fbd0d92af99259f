// Stand-in for ANotificationManager (vendor's Android Java bridge tools): local notifications, kept in a list (nothing is shown).
using System;
using System.Collections.Generic;

public static partial class ANotificationManager
{
	public static readonly List<Notification> scheduled = new List<Notification>();

	static bool enabled = true;

	public static void Init(string pushServerUrl, string senderId)
	{
	}

	public static bool IsEnabled()
	{
		return enabled;
	}

	public static void SetEnabled(bool value)
	{
		enabled = value;
	}

	public static void ScheduleNotificationSecFromNow(int seconds, string message, string uri)
	{
		Schedule(DateTime.UtcNow.AddSeconds(seconds), message, uri);
	}

	public static void ScheduleNotificationMillisFromEpoch(long millis, string message, string uri)
	{
		Schedule(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(millis), message, uri);
	}

	public static void ClearActiveNotifications()
	{
		scheduled.RemoveAll(n => n.fireTimeUtc <= DateTime.UtcNow);
	}

	public static void ClearScheduledNotifications()
	{
		scheduled.RemoveAll(n => n.fireTimeUtc > DateTime.UtcNow);
	}

	static void Schedule(DateTime fireTimeUtc, string message, string uri)
	{
		if (enabled)
		{
			Notification n = new Notification();
			n.fireTimeUtc = fireTimeUtc;
			n.message = message;
			n.uri = uri;
			scheduled.Add(n);
		}
	}
}
