// An item was equipped.
public class MessageItemEquipped : Message
{
	public void Send(string itemId)
	{
		SendAll((m) => (m as ISubscriber).OnItemEquipped(itemId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnItemEquipped(string itemId);
	}
}
