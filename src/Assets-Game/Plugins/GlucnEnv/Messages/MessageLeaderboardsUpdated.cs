public class MessageLeaderboardsUpdated : Message
{
	public void Send()
	{
		SendAll((m) => (m as ISubscriber).OnLeaderboardsUpdated());
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnLeaderboardsUpdated();
	}
}
