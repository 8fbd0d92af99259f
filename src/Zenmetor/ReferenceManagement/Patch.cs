using System;
using System.Collections.Generic;

namespace Zenmetor.ReferenceManagement
{
	// One timed override: while any of its timings is open, its values replace the entities' fields.
	public class Patch
	{
		public string id;
		public List<PatchTiming> timings = new List<PatchTiming>();
		public Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();

		public bool IsActive(DateTime now)
		{
			return timings.Exists(t => t.start <= now && now < t.end);
		}
	}
}
