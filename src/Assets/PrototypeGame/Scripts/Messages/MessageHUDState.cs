namespace Zenmetor.ContractKiller3
{
	// The HUD changed state.
	public class MessageHUDState : Message
	{
		public void Send(HUDState state)
		{
			SendAll((m) => (m as ISubscriber).OnHUDStateChanged(state));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnHUDStateChanged(HUDState state);
		}
	}
}
