using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// The panel under the upgrades tree: what the tapped upgrade gives and the buttons to buy it
	// (the screen receives the taps), or why it can't be bought.
	public class UpgradeInfoPlate : MonoBehaviour
	{
		public GameObject Content;
		public LabelLocalization ParameterLabel;
		public LabelLocalization ValueLabel;
		public LabelLocalization LockedLabel;
		public GameObject PurchasedLabel;
		public PanelBuyButtons BuyButtons;

		public void Init(UpgradesScreen screen)
		{
			BuyButtons.Init(screen);
			Hide();
		}

		public void ShowItemInfo(StoreItemRef storeItem, UpgradeNodePlate plate, IUpgradableParameterInfoProvider infoProvider)
		{
			UpgradeRef upgrade = plate != null ? plate.Ref as UpgradeRef : null;
			Content.SetActive(upgrade != null);
			if (upgrade == null)
			{
				BuyButtons.Hide();
				return;
			}
			ParameterLabel.nonLocalizedText = infoProvider.GetUpgradeParameterShortName(upgrade.parameter_id);
			ValueLabel.nonLocalizedText = "+" + upgrade.parameter_value;

			bool locked = plate.State == TreeNodePlateState.LOCKED;
			bool inProgress = storeItem != null && Env.watchdog.GetItem(storeItem.id) != null;
			bool purchased = plate.State == TreeNodePlateState.EARNED && !inProgress;
			LockedLabel.gameObject.SetActive(locked);
			LockedLabel.nonLocalizedText = Strings.GetString("LID_LOCKED");
			PurchasedLabel.SetActive(purchased);

			if (storeItem != null && !locked && !purchased)
			{
				BuyButtons.UpdateItem(storeItem);
				BuyButtons.Show();
			}
			else
			{
				BuyButtons.Hide();
			}
		}

		public void ShowUpgradePurchasedLabel()
		{
			PurchasedLabel.SetActive(true);
			BuyButtons.Hide();
		}

		public void Hide()
		{
			Content.SetActive(false);
			BuyButtons.Hide();
		}
	}
}
