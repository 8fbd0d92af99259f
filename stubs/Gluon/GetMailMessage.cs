// Stand-in for zenmetor.Gluon.GetMailMessage (vendor's Gluon server SDK): the mail request's outcome.
namespace zenmetor.Gluon
{
	public class GetMailMessage : Message
	{
		public GetMailResponse response;
	}
}
