namespace Zenmetor.ContractKiller3
{
	// The player started switching to another weapon.
	public class MessagePlayerWeaponChangeStarted : Message
	{
		public void Send(PlayerWeapon newWeapon)
		{
			SendAll((m) => (m as ISubscriber).OnPlayerWeaponChangeStarted(newWeapon));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPlayerWeaponChangeStarted(PlayerWeapon newWeapon);
		}
	}
}
