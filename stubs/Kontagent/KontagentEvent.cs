// Stand-in for KontagentEvent (analytics plug-in): an event's subtype fields.
namespace Zenmetor.Plugins.AStats
{
	public class KontagentEvent
	{
		public string st1;
		public string st2;

		public void St1(string value)
		{
			st1 = value;
		}

		public void St2(string value)
		{
			st2 = value;
		}
	}
}
