using Zenmetor.ContractKiller3.Model;

// A weapon upgrade was bought.
public class MessageWeaponUpgradeBought : Message
{
	public void Send(WeaponUpgradeRef upgrade)
	{
		SendAll((m) => (m as ISubscriber).OnWeaponUpgradeBought(upgrade));
	}

	public interface ISubscriber : Message.ISubscriber
	{
		void OnWeaponUpgradeBought(WeaponUpgradeRef upgrade);
	}
}
