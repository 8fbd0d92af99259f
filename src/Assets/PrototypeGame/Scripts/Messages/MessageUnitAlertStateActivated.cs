namespace Zenmetor.ContractKiller3
{
	// An enemy unit went to alert state.
	public class MessageUnitAlertStateActivated : Message
	{
		public void Send(Unit unit)
		{
			SendAll((m) => (m as ISubscriber).OnUnitAlertStateActivated(unit));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitAlertStateActivated(Unit unit);
		}
	}
}
