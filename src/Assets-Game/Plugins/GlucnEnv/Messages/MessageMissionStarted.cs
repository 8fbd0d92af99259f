// A mission was started from its briefing.
public class MessageMissionStarted : Message
{
	public void Send(string missionId)
	{
		SendAll((m) => (m as ISubscriber).OnMissionStarted(missionId));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnMissionStarted(string missionId);
	}
}
