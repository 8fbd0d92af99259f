namespace Zenmetor.ContractKiller3
{
	// The HUD is reset.
	public class MessageHUDReset : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnHUDReset());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnHUDReset();
		}
	}
}
