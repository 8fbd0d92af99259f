using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Offers to cover a currency shortage with hard currency; onClose(true) when accepted.
	public class CurrencyConversionDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/CurrencyConversionDialog";

		public LabelLocalization Message;
		public LabelLocalization PriceLabel;

		private Action<bool> _onClose;

		public static CurrencyConversionDialog Create(CountableItem.Type currency, int count, int hcPrice, bool findingOpponent, Action<bool> onClose)
		{
			CurrencyConversionDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as CurrencyConversionDialog;
			dialog.Message.nonLocalizedText = Strings.GetStringFormat(findingOpponent ? "LID_CURRENCY_CONVERSION_FIND_OPPONENT" : "LID_CURRENCY_CONVERSION_MESSAGE", count, currency.ToString().ToUpperInvariant());
			dialog.PriceLabel.nonLocalizedText = hcPrice.ToString();
			dialog._onClose = onClose;
			dialog.Init();
			return dialog;
		}

		public void OnConvertTapped()
		{
			Close(true);
		}

		public void OnCloseTapped()
		{
			Close(false);
		}

		private void Close(bool accepted)
		{
			Destroy();
			LangUtils.InvokeEvent(_onClose, accepted);
		}
	}
}
