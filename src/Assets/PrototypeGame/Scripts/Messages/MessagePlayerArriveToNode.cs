namespace Zenmetor.ContractKiller3
{
	// The player arrived at a cover node.
	public class MessagePlayerArriveToNode : Message
	{
		public void Send(PlayerNode node)
		{
			SendAll((m) => (m as ISubscriber).OnPlayerArriveToNode(node));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPlayerArriveToNode(PlayerNode node);
		}
	}
}
