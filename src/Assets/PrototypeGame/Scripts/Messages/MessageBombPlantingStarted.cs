namespace Zenmetor.ContractKiller3
{
	// The player started planting a bomb.
	public class MessageBombPlantingStarted : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnBombPlantingStarted());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnBombPlantingStarted();
		}
	}
}
