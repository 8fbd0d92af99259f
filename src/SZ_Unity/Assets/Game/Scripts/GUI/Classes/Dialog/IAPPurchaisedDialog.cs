using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Confirms a completed purchase with the bought store item's name and amount.
	public class IAPPurchaisedDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/IAPPurchaisedDialog";

		public LabelLocalization ItemLabel;
		public LabelLocalization AmountLabel;

		public static IAPPurchaisedDialog Create(string storeItemId)
		{
			IAPPurchaisedDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as IAPPurchaisedDialog;
			StoreItemRef item = Env.play.reference.Get<StoreItemRef>(storeItemId);
			dialog.ItemLabel.nonLocalizedText = Env.play.GetLocalizedName(item);
			dialog.AmountLabel.nonLocalizedText = item.Get_amount().ToString();
			dialog.Init();
			GameMessenger.Get<MessageIAPPurchaised>().Send();
			return dialog;
		}

		// The store's own payment screen closes first; the dialog follows a frame later.
		public static IEnumerator AndroidCreate(string storeItemId)
		{
			yield return null;
			Create(storeItemId);
		}

		public void OnOKTapped()
		{
			Destroy();
		}
	}
}
