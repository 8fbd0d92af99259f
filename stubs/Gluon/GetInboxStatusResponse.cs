// Stand-in for zenmetor.Gluon.GetInboxStatusResponse (vendor's Gluon server SDK): mail counts.
namespace zenmetor.Gluon
{
	public class GetInboxStatusResponse
	{
		public GluonResponseStatus status;
		public int totalMailCount;
		public int unreadMailCount;
	}
}
