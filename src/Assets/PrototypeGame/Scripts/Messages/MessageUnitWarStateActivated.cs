namespace Zenmetor.ContractKiller3
{
	// An enemy unit went to war state.
	public class MessageUnitWarStateActivated : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnUnitWarStateActivated());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitWarStateActivated();
		}
	}
}
