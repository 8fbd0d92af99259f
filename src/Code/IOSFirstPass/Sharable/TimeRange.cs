using System;

namespace Zenmetor.ContractKiller3
{
	public class TimeRange
	{
		public DateTime start;
		public DateTime end;
	}
}
