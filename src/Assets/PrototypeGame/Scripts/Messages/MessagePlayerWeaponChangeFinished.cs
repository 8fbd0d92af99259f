namespace Zenmetor.ContractKiller3
{
	// The player finished switching weapons.
	public class MessagePlayerWeaponChangeFinished : Message
	{
		public void Send(PlayerWeapon weapon)
		{
			SendAll((m) => (m as ISubscriber).OnPlayerWeaponChangeFinished(weapon));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnPlayerWeaponChangeFinished(PlayerWeapon weapon);
		}
	}
}
