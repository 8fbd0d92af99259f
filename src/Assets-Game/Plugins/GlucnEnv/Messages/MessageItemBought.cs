// A store item was bought with the given currency.
public class MessageItemBought : Message
{
	public void Send(string itemId, string currencyId)
	{
		SendAll((m) => (m as ISubscriber).OnItemBought(itemId, currencyId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnItemBought(string itemId, string currencyId);
	}
}
