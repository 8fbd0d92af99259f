using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// The video-ad offer (CVAOfferRef): WAIT while the ad runs, REWARD when its mail is claimed.
	public class CVAOfferDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/CVAOfferDialog";

		public enum DialogType
		{
			WAIT,
			REWARD
		}

		public LabelLocalization Title;
		public LabelLocalization Text1;
		public LabelLocalization Text2;

		private static CVAOfferDialog _activeWaitDialog;
		private DialogType _type;

		public static CVAOfferDialog GetActiveWaitDialog()
		{
			return _activeWaitDialog;
		}

		public static CVAOfferDialog Create(CVAOfferRef offer, DialogType type)
		{
			CVAOfferDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as CVAOfferDialog;
			dialog._type = type;
			dialog.Title.nonLocalizedText = Strings.GetString(offer.lid_titleOffer);
			dialog.Text1.nonLocalizedText = Strings.GetString(offer.lid_text1Offer);
			dialog.Text2.nonLocalizedText = Strings.GetString(offer.lid_text2Offer);
			if (type == DialogType.WAIT)
				_activeWaitDialog = dialog;
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
		}

		public override void Destroy()
		{
			if (_activeWaitDialog == this)
				_activeWaitDialog = null;
			base.Destroy();
		}
	}
}
