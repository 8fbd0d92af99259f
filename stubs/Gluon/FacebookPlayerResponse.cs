// Stand-in for the Facebook sign-in answer of the vendor's Gluon server SDK (zenmetor.Gluon).
namespace zenmetor.Gluon
{
	public class FacebookPlayerResponse
	{
		public string loginId;
		public string session;
		public PlayerInfo playerInfo;
		public ErrorType errorType;
		public string description;

		internal static FacebookPlayerResponse NotConnected()
		{
			FacebookPlayerResponse r = new FacebookPlayerResponse();
			r.errorType = ErrorType.NOT_CONNECTED;
			r.description = "Not connected: no edge server is reachable";
			return r;
		}
	}
}
