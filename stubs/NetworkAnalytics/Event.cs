// Stand-in for NetworkAnalytics.Event (network analytics library): keeps the start/finish of network operations; sends nothing.
using System;
using System.Collections.Generic;

namespace NetworkAnalytics
{
	public static class Event
	{
		public enum Type
		{
			ZenmetorOnInit,
			DCPUpdate,
			ServerRequest,
			IAPPurchase,
			StatusCheck
		}

		public static readonly List<string> loggedEvents = new List<string>();

		static readonly HashSet<Type> inProgress = new HashSet<Type>();
		static bool enabled = true;

		public static void SetEnabled(bool value)
		{
			enabled = value;
		}

		public static bool InProgress(Type type)
		{
			return inProgress.Contains(type);
		}

		public static void Started(Type type)
		{
			inProgress.Add(type);
			Keep("Started " + type);
		}

		public static void Finished(Type type)
		{
			inProgress.Remove(type);
			Keep("Finished " + type);
		}

		public static void Finished(EventData_ServerRequest data)
		{
			inProgress.Remove(Type.ServerRequest);
			Keep("Finished " + Type.ServerRequest + " " + data.name);
		}

		static void Keep(string text)
		{
			if (enabled)
			{
				loggedEvents.Add(DateTime.UtcNow.ToString("o") + " " + text);
			}
		}
	}
}
