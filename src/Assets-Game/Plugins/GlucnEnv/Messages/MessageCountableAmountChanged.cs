// The amount of a countable item (currency, consumable) changed.
public class MessageCountableAmountChanged : Message
{
	public void Send(string id, int amount)
	{
		SendAll((m) => (m as ISubscriber).OnCountableAmountChanged(id, amount));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnCountableAmountChanged(string id, int amount);
	}
}
