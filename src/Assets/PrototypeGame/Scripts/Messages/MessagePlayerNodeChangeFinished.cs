namespace Zenmetor.ContractKiller3
{
	// The player finished moving to another cover node.
	public class MessagePlayerNodeChangeFinished : Message
	{
		public void Send(PlayerNode node)
		{
			SendAll((m) => (m as ISubscriber).OnPlayerNodeChangeFinished(node));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPlayerNodeChangeFinished(PlayerNode node);
		}
	}
}
