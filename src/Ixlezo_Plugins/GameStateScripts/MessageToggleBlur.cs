using zenmetor.UI;

namespace Zenmetor.ContractKiller3
{
	// Sent by ModalDialogsParentWithBlur to turn the background blur on or off.
	public class MessageToggleBlur : Message
	{
		public void Send(BlurLevel level)
		{
			SendAll((m) => (m as ISubscriber).OnToggleBlur(level));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnToggleBlur(BlurLevel level);
		}
	}
}
