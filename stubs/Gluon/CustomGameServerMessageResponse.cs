// Stand-in for zenmetor.Gluon.CustomGameServerMessageResponse (vendor's Gluon server SDK): the game server's answer or the error.
namespace zenmetor.Gluon
{
	public class CustomGameServerMessageResponse
	{
		public object payload;
		public string description;
		public ErrorType errorType;
	}
}
