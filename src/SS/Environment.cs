using System.Collections.Generic;
using UnityEngine;

namespace SS
{
	// The root of a scripted sequence set: holds the named variables its actions set and its conditions test.
	public class Environment : MonoBehaviour
	{
		private readonly Dictionary<string, string> _vars = new Dictionary<string, string>();

		public void SetVar(string name, string value)
		{
			_vars[name] = value;
		}

		public string GetVar(string name)
		{
			string value;
			_vars.TryGetValue(name, out value);
			return value;
		}
	}
}
