using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Tells the hard currency just credited (video ads reward).
	public class HardCurrencyDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/HardCurrencyDialog";

		public LabelLocalization AmountLabel;

		private Action _onClose;

		public static HardCurrencyDialog Create(int amount, Action onClose)
		{
			HardCurrencyDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as HardCurrencyDialog;
			dialog.AmountLabel.nonLocalizedText = "+" + amount;
			dialog._onClose = onClose;
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
			LangUtils.InvokeEvent(_onClose);
		}
	}
}
