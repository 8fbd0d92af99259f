using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Announces a new VIP event; Details opens the VIP event screen.
	public class VIPEventStartedDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/VIPEventStartedDialog";

		public LabelLocalization Title;

		public static VIPEventStartedDialog Create(VIPEventRef vipEvent)
		{
			VIPEventStartedDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as VIPEventStartedDialog;
			dialog.Title.nonLocalizedText = Strings.GetString(vipEvent.Get_lid());
			dialog.Init();
			return dialog;
		}

		public void OnDetailsTapped()
		{
			Destroy();
			ScreensManager.Instance.SwitchTo<VIPEventScreen>();
		}

		public void OnCloseTapped()
		{
			Destroy();
		}
	}
}
