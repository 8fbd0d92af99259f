public class MessageSupplyChanged : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnSupplyChanged());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnSupplyChanged();
	}
}
