namespace Zenmetor.ContractKiller3
{
	// Sent by ModalDialogsParent whenever the set of shown dialogs changes.
	public class MessageDialogsSetVisibility : Message
	{
		public void Send()
		{
			SendAll((m) => (m as ISubscriber).OnDialogsSetVisibility());
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnDialogsSetVisibility();
		}
	}
}
