// Stand-in for zenmetor.Gluon.AuthenticateFacebookPlayerMessage (vendor's Gluon server SDK): the Facebook sign-in request's outcome.
namespace zenmetor.Gluon
{
	public class AuthenticateFacebookPlayerMessage : Message
	{
		public FacebookPlayerResponse response;
	}
}
