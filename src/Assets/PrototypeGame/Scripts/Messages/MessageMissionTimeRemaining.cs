namespace Zenmetor.ContractKiller3
{
	// Seconds left in the mission.
	public class MessageMissionTimeRemaining : Message
	{
		public void Send(int time)
		{
			SendAll((m) => (m as ISubscriber).OnMissionTimeRemaining(time));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnMissionTimeRemaining(int time);
		}
	}
}
