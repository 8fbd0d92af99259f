using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Offers to cover a currency shortage with hard currency; onClose(true) when accepted. Accepted while
	// the hard currency is short too, it closes as declined and the game's shortage path opens the bank.
	public class CurrencyConversionDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/CurrencyConversionDialog";

		public LabelLocalization Message;
		public LabelLocalization PriceLabel;

		private Action<bool> _onClose;
		private int _hcPrice;
		private bool _findingOpponent;

		public static CurrencyConversionDialog Create(CountableItem.Type currency, int count, int hcPrice, bool findingOpponent, Action<bool> onClose)
		{
			CurrencyConversionDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as CurrencyConversionDialog;
			dialog.Message.nonLocalizedText = Strings.GetStringFormat(findingOpponent ? "LID_CURRENCY_CONVERSION_FIND_OPPONENT" : "LID_CURRENCY_CONVERSION_MESSAGE", count, currency.ToString().ToUpperInvariant());
			dialog.PriceLabel.nonLocalizedText = hcPrice.ToString();
			dialog._onClose = onClose;
			dialog._hcPrice = hcPrice;
			dialog._findingOpponent = findingOpponent;
			dialog.Init();
			return dialog;
		}

		public void OnConvertTapped()
		{
			if (!Env.play.rules.HasEnoughCurrency(CountableItem.Type.hc, _hcPrice))
			{
				Close(false);
				Env.play.ShowInsufficiencyOf(CountableItem.Type.hc, _findingOpponent);
				return;
			}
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
