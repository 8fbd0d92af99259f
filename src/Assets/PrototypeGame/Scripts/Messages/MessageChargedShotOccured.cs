namespace Zenmetor.ContractKiller3
{
	// A charged weapon fired with the given charges.
	public class MessageChargedShotOccured : Message
	{
		public void Send(int charges)
		{
			SendAll((m) => (m as ISubscriber).OnChargedShotOccured(charges));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnChargedShotOccured(int charges);
		}
	}
}
