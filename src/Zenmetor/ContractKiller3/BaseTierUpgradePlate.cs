using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// The base's tier upgrade of the current tier: not a node of the tree but a plate of its own,
	// shown with its buy buttons once the tier's other upgrades unlock it.
	public class BaseTierUpgradePlate : MonoBehaviour, ButtonBuy.IReceiver
	{
		public GameObject Locked;
		public GameObject Earned;
		public PanelBuyButtons BuyButtons;

		private UpgradesScreen _screen;
		private UpgradeRef _upgrade;

		public void Init(UpgradesScreen screen, UpgradeRef upgrade)
		{
			_screen = screen;
			_upgrade = upgrade;
			BuyButtons.Init(this);
			gameObject.SetActive(upgrade != null);
			Refresh();
		}

		public void Refresh()
		{
			if (_upgrade == null)
			{
				return;
			}
			StoreItemRef storeItem = Env.play.rules.GetStoreItemOf(_upgrade.id);
			bool inProgress = Env.watchdog.GetItem(storeItem.id) != null;
			bool earned = Env.play.rules.gameState.Inventory.HasUpgrade(_upgrade.id) && !inProgress;
			bool locked = !earned && Env.play.rules.IsUpgradeLocked(_upgrade.id);
			Locked.SetActive(locked);
			Earned.SetActive(earned);
			if (earned || locked)
			{
				BuyButtons.HideInstant();
			}
			else
			{
				BuyButtons.UpdateItem(storeItem);
				BuyButtons.Show();
			}
		}

		public void OnBuyButtonPressed(CountableItem.Type currency, int price)
		{
			Env.play.TryToBuy(Env.play.rules.GetStoreItemOf(_upgrade.id), currency, price, true, _screen.Buy);
		}
	}
}
