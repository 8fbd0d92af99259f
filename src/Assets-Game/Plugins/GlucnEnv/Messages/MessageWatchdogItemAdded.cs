// An item with a timer (watchdog) was added.
public class MessageWatchdogItemAdded : Message
{
	public void Send(string itemId)
	{
		SendAll((m) => (m as ISubscriber).OnWatchdogItemAdded(itemId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnWatchdogItemAdded(string itemId);
	}
}
