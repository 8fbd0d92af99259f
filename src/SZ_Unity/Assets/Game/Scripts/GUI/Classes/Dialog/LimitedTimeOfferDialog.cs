using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Announces a limited time offer with its remaining time; OK opens the store on the offer's packs.
	public class LimitedTimeOfferDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/LimitedTimeOfferDialog";

		public LabelLocalization Title;
		public LabelLocalization DurationLabel;

		private bool _openStore;
		private LimitedTimeOfferRef _offer;

		public static LimitedTimeOfferDialog Create(LimitedTimeOfferRef offer, bool openStore)
		{
			LimitedTimeOfferDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as LimitedTimeOfferDialog;
			dialog.Title.nonLocalizedText = Strings.GetString("LID_LIMITED_TIME_OFFER");
			TimeSpan left = Env.offers.GetLimitedTimeOfferEndTime(offer) - Env.serverTime.UtcNow;
			dialog.DurationLabel.nonLocalizedText = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
			dialog._openStore = openStore;
			dialog._offer = offer;
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
			if (_openStore)
			{
				ItemPackRef pack = Env.play.reference.Get<ItemPackRef>(_offer.item_pack_1);
				ScreensManager.Instance.SwitchTo<StoreScreen>(s => (s as StoreScreen).Init(pack.Get_category_id(), false));
			}
		}

		public void OnCloseTapped()
		{
			Destroy();
		}
	}
}
