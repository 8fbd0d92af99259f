public class MessageEnergyChanged : Message
{
	public void Send(int amount)
	{
		SendAll((m) => (m as ISubscriber).OnEnergyChanged(amount));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnEnergyChanged(int amount);
	}
}
