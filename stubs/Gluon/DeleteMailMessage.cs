// Stand-in for zenmetor.Gluon.DeleteMailMessage (vendor's Gluon server SDK): the mail request's outcome.
namespace zenmetor.Gluon
{
	public class DeleteMailMessage : Message
	{
		public DeleteMailResponse response;
	}
}
