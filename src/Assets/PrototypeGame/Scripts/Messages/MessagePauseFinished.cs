namespace Zenmetor.ContractKiller3
{
	// The game was resumed.
	public class MessagePauseFinished : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnPauseFinished());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPauseFinished();
		}
	}
}
