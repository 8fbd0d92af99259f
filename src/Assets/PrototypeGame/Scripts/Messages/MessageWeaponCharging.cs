namespace Zenmetor.ContractKiller3
{
	// Charging progress of the current weapon (0..1).
	public class MessageWeaponCharging : Message
	{
		public void Send(float t)
		{
			SendAll((m) => (m as ISubscriber).OnWeaponCharging(t));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnWeaponCharging(float t);
		}
	}
}
