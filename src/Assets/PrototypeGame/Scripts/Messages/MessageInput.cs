namespace Zenmetor.ContractKiller3
{
	// A gameplay control was pressed or released.
	public class MessageInput : Message
	{
		public enum Type
		{
			NotSet,
			Fire,
			ZoomingSwitch,
			Left,
			Right,
			UseStickyGrenade,
			UseMedkit,
			Pause,
			Exit
		}

		public void Send(Type inputType, bool pressed)
		{
			SendAll((m) => (m as ISubscriber).OnInput(inputType, pressed));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnInput(Type inputType, bool pressed);
		}
	}
}
