using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	// Settings the game server hands out (free meals); empty until the server sends them.
	public static class ServerConfigs
	{
		public static List<string> meals = new List<string>();

		public static string FirstAvailableMeal()
		{
			return meals.Count > 0 ? meals[0] : null;
		}
	}
}
