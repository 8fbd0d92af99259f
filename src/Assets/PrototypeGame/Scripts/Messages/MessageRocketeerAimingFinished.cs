namespace Zenmetor.ContractKiller3
{
	// A rocketeer stopped aiming.
	public class MessageRocketeerAimingFinished : Message
	{
		public void Send(object rocketeer)
		{
			SendAll((m) => (m as ISubscriber).OnRocketeerAimingFinished(rocketeer));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnRocketeerAimingFinished(object rocketeer);
		}
	}
}
