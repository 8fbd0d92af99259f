using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace Services
{
	public class MailReceivedEventArgs : EventArgs
	{
		public readonly IEnumerable<MailMessage> Messages;

		public MailReceivedEventArgs(IEnumerable<MailMessage> messages)
		{
			Messages = messages;
		}
	}
}
