// Stand-in for zenmetor.Gluon.RegisterFacebookPlayerMessage (vendor's Gluon server SDK): the Facebook sign-in request's outcome.
namespace zenmetor.Gluon
{
	public class RegisterFacebookPlayerMessage : Message
	{
		public FacebookPlayerResponse response;
	}
}
