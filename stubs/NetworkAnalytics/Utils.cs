// Stand-in for NetworkAnalytics.Utils (network analytics library): reads whether network analytics is on from the A/B-testing values ("network_analytics").
using System.Collections.Generic;

namespace NetworkAnalytics
{
	public static class Utils
	{
		public static bool GetStateFromABTesting(Dictionary<string, string> abTesting)
		{
			string value;
			return abTesting != null && abTesting.TryGetValue("network_analytics", out value) && (value == "1" || value.ToLowerInvariant() == "true");
		}
	}
}
