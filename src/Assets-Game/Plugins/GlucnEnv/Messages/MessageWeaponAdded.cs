// A weapon was added to the inventory.
public class MessageWeaponAdded : Message
{
	public void Send(string itemId)
	{
		SendAll((m) => (m as ISubscriber).OnWeaponAdded(itemId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnWeaponAdded(string itemId);
	}
}
