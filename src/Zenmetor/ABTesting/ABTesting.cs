using System;
using System.Collections.Generic;

namespace Zenmetor.ABTesting
{
	// The parameters sent with an A/B test resolution request (locale, the player's random id...).
	public static class ABTesting
	{
		public class Parameters
		{
			private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

			public Parameters()
			{
				_values["__RandomId"] = new Random().Next(0, 100);
			}

			public void Set(string key, object value)
			{
				_values[key] = value;
			}

			public object this[string key]
			{
				get
				{
					object value;
					return _values.TryGetValue(key, out value) ? value : null;
				}
			}

			public Dictionary<string, object> ToDictionary()
			{
				return new Dictionary<string, object>(_values);
			}
		}

		public static readonly Parameters parameters = new Parameters();
	}
}
