using System.Collections.Generic;
using zenmetor.Gluon;

public class MessageMailReceived : Message
{
	public void Send(IEnumerable<MailMessage> messages)
	{
		SendAll((m) => (m as ISubscriber).OnMailReceived(messages));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnMailReceived(IEnumerable<MailMessage> messages);
	}
}
