public class MessageOverrideChanged : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnOverrideChanged());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnOverrideChanged();
	}
}
