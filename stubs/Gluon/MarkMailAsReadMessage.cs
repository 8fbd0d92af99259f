// Stand-in for zenmetor.Gluon.MarkMailAsReadMessage (vendor's Gluon server SDK): the mail request's outcome.
namespace zenmetor.Gluon
{
	public class MarkMailAsReadMessage : Message
	{
		public MarkMailAsReadResponse response;
	}
}
