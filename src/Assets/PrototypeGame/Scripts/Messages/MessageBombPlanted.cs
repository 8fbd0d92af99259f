namespace Zenmetor.ContractKiller3
{
	// A bomb was planted.
	public class MessageBombPlanted : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnBombPlanted());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnBombPlanted();
		}
	}
}
