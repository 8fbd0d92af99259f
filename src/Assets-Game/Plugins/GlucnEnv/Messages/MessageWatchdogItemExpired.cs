public class MessageWatchdogItemExpired : Message
{
	public void Send(string itemId)
	{
		SendAll((m) => (m as ISubscriber).OnWatchdogItemExpired(itemId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnWatchdogItemExpired(string itemId);
	}
}
