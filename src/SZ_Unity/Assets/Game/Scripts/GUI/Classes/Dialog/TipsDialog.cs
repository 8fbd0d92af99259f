using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A plain notice with one OK button.
	public class TipsDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/TipsDialog";

		public LabelLocalization Title;
		public LabelLocalization Message;

		public static TipsDialog Create(string title, string message)
		{
			TipsDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as TipsDialog;
			dialog.Title.nonLocalizedText = title;
			dialog.Message.nonLocalizedText = message;
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
		}
	}
}
