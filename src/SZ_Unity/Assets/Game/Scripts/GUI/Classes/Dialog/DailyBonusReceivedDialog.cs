using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Shows the daily activity bonus just received: its icon and amount.
	public class DailyBonusReceivedDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/DailyBonusReceivedDialog";

		public UISprite RewardIcon;
		public LabelLocalization AmountLabel;
		public UIButton ButtonOK;

		public static DailyBonusReceivedDialog Create(string spriteName, int amount)
		{
			DailyBonusReceivedDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as DailyBonusReceivedDialog;
			dialog.RewardIcon.spriteName = spriteName;
			dialog.AmountLabel.nonLocalizedText = "x" + amount;
			dialog.ButtonOK.onClick.Add(new EventDelegate(dialog.OnOKTapped));
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
		}
	}
}
