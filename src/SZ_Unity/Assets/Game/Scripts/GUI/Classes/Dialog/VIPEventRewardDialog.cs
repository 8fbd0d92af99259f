using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A claimed VIP event reward; the last of a batch saves progress when claimed.
	public class VIPEventRewardDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/VIPEventRewardDialog";

		public LabelLocalization Title;
		public LabelLocalization LevelLabel;

		private bool _isLast;

		public static VIPEventRewardDialog Create(VIPEventRewardRef reward, bool isLast)
		{
			VIPEventRewardDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as VIPEventRewardDialog;
			dialog.Title.nonLocalizedText = string.IsNullOrEmpty(reward.lid_badge) ? string.Empty : Strings.GetString(reward.lid_badge);
			dialog.LevelLabel.nonLocalizedText = string.IsNullOrEmpty(reward.lid_level) ? reward.level.ToString() : Strings.GetString(reward.lid_level);
			dialog._isLast = isLast;
			dialog.Init();
			return dialog;
		}

		public void OnClaimTapped()
		{
			if (_isLast)
				Env.netflow.FlushOperationsQueue(null);
			Destroy();
		}
	}
}
