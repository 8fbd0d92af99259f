namespace Zenmetor.ContractKiller3
{
	// The game was paused.
	public class MessagePauseStarted : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnPauseStarted());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPauseStarted();
		}
	}
}
