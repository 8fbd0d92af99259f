public class MessageMailReceiveFailed : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnMailReceiveFailed());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnMailReceiveFailed();
	}
}
