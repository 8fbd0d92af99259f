using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// Announces the next VIP level of the running VIP event.
	public class VIPEventNewLevelDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/VIPEventNewLevelDialog";

		public LabelLocalization Title;
		public LabelLocalization LevelLabel;

		public static VIPEventNewLevelDialog Create(VIPEventRef vipEvent, int level)
		{
			VIPEventNewLevelDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as VIPEventNewLevelDialog;
			dialog.Title.nonLocalizedText = Strings.GetString(vipEvent.Get_lid());
			dialog.LevelLabel.nonLocalizedText = level.ToString();
			dialog.Init();
			return dialog;
		}

		public void OnOKTapped()
		{
			Destroy();
		}
	}
}
