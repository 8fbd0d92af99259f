using System;
using Zenmetor.ContractKiller3;

namespace Zenmetor.ReferenceManagement
{
	public class PatchTiming
	{
		public DateTime start;
		public DateTime end;

		// The window that is open now or opens next; null once it is over.
		public TimeRange GetCloseRange(DateTime now)
		{
			if (now >= end)
			{
				return null;
			}
			TimeRange range = new TimeRange();
			range.start = start;
			range.end = end;
			return range;
		}
	}
}
