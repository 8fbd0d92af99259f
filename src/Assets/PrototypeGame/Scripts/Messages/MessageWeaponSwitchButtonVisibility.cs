namespace Zenmetor.ContractKiller3
{
	// Shows or hides the weapon switch button.
	public class MessageWeaponSwitchButtonVisibility : Message
	{
		public void Send(bool visible)
		{
			SendAll((m) => (m as ISubscriber).OnWeaponSwitchButtonVisibility(visible));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnWeaponSwitchButtonVisibility(bool visible);
		}
	}
}
