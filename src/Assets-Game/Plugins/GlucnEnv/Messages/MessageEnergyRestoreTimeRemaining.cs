public class MessageEnergyRestoreTimeRemaining : Message
{
	public void Send(int time)
	{
		SendAll((m) => (m as ISubscriber).OnEnergyRestoreTimeRemaining(time));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnEnergyRestoreTimeRemaining(int time);
	}
}
