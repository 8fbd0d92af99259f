using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	// One sample of the FPS/memory log: named values added by the data providers.
	public class FPSMemRecord
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public void Add(string key, string value)
		{
			_values[key] = value;
		}
	}
}
