// Stand-in for zenmetor.Gluon.GetInboxStatusMessage (vendor's Gluon server SDK): the mail request's outcome.
namespace zenmetor.Gluon
{
	public class GetInboxStatusMessage : Message
	{
		public GetInboxStatusResponse response;
	}
}
