// Stand-in for Kontagent (analytics plug-in): keeps the events it is given; sends nothing.
using System.Collections.Generic;

namespace Zenmetor.Plugins.AStats
{
	public static class Kontagent
	{
		public static readonly List<KeyValuePair<string, KontagentEvent>> loggedEvents = new List<KeyValuePair<string, KontagentEvent>>();

		public static void LogEvent(string name, KontagentEvent kEvent)
		{
			loggedEvents.Add(new KeyValuePair<string, KontagentEvent>(name, kEvent));
		}
	}
}
