public class MessageUnreadMailCountChanged : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnUnreadMailCountChanged());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnUnreadMailCountChanged();
	}
}
