public class MessageBaseUpgraded : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnBaseUpgraded());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnBaseUpgraded();
	}
}
