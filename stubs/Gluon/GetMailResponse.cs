// Stand-in for zenmetor.Gluon.GetMailResponse (vendor's Gluon server SDK): one page of mail.
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class GetMailResponse
	{
		public GluonResponseStatus status;
		public int page;
		public int size;
		public int totalSize;
		public int totalPages;
		public List<MailMessage> messages;
	}
}
