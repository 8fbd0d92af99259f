namespace Zenmetor.ContractKiller3
{
	// The player started moving to another cover node.
	public class MessagePlayerNodeChangeStarted : Message
	{
		public void Send(PlayerNode node)
		{
			SendAll((m) => (m as ISubscriber).OnPlayerNodeChangeStarted(node));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPlayerNodeChangeStarted(PlayerNode node);
		}
	}
}
