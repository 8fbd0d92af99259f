using System;
using System.Collections.Generic;
using System.Linq;
using zenmetor.Gluon;

namespace Services
{
	// Fetches the player's mail on request and hands it on to whoever listens.
	public class MailDispatcher : Service
	{
		public event EventHandler<MailReceivedEventArgs> MailReceived;
		public event Action MailReceiveFailed;

		public IEnumerable<MailMessage> LastReceivedMailMessages { get; private set; }

		public void Poll()
		{
			if (Env.mail == null || !Env.mail.IsReadyToGetMail())
				return;
			Env.mail.GetMail(OnMailReceived, OnMailReceiveFailed, 0, false);
		}

		public void MarkAllAsRead()
		{
			if (LastReceivedMailMessages == null)
				return;
			List<string> ids = LastReceivedMailMessages.Where(m => !m.isRead).Select(m => m.id).ToList();
			if (ids.Count > 0)
				Env.mail.MarkMailAsReadCGS(ids, null);
		}

		private void OnMailReceived(GetMailResponse response)
		{
			LastReceivedMailMessages = response != null && response.messages != null ? response.messages.ToList() : new List<MailMessage>();
			if (MailReceived != null)
				MailReceived(this, new MailReceivedEventArgs(LastReceivedMailMessages));
		}

		private void OnMailReceiveFailed()
		{
			LangUtils.InvokeEvent(MailReceiveFailed);
		}
	}
}
