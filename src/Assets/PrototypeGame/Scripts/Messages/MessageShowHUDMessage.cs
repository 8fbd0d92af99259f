namespace Zenmetor.ContractKiller3
{
	// Shows a text message on the HUD.
	public class MessageShowHUDMessage : Message
	{
		public void Send(GUIMessage.Message message)
		{
			SendAll((m) => (m as ISubscriber).OnShowHUDMessage(message));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnShowHUDMessage(GUIMessage.Message message);
		}
	}
}
