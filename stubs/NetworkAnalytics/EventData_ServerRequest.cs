// Stand-in for NetworkAnalytics.EventData_ServerRequest (network analytics library): the server command an event is about.
namespace NetworkAnalytics
{
	public class EventData_ServerRequest
	{
		public string name;

		public EventData_ServerRequest(string name)
		{
			this.name = name;
		}
	}
}
