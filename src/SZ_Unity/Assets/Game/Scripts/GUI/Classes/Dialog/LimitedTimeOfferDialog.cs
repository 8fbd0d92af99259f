using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Announces a limited time offer with its remaining time; OK opens the store.
	public class LimitedTimeOfferDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/LimitedTimeOfferDialog";

		public LabelLocalization Title;
		public LabelLocalization DurationLabel;

		private bool _openStore;

		public static LimitedTimeOfferDialog Create(LimitedTimeOfferRef offer, bool openStore)
		{
			LimitedTimeOfferDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as LimitedTimeOfferDialog;
			dialog.Title.nonLocalizedText = Strings.GetString("LID_LIMITED_TIME_OFFER");
			dialog.DurationLabel.nonLocalizedText = offer.duration_hours + "h";
			dialog._openStore = openStore;
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
			if (_openStore)
				ScreensManager.Instance.SwitchTo<StoreScreen>();
		}

		public void OnCloseTapped()
		{
			Destroy();
		}
	}
}
