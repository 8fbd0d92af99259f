// Stand-in for zenmetor.Gluon.MailMessageNotification (vendor's Gluon server SDK): a mail pushed by the server.
namespace zenmetor.Gluon
{
	public class MailMessageNotification
	{
		public MailMessage message;
	}
}
