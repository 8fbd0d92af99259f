using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// The new player level and its reward; closing hands on to the caller.
	public class LevelUpDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/LevelUpDialog";

		public LabelLocalization LevelLabel;
		public LabelLocalization RewardLabel;

		private Action _onClose;

		public static LevelUpDialog Create(int level, RewardRef reward, Action onClose)
		{
			LevelUpDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as LevelUpDialog;
			dialog.LevelLabel.nonLocalizedText = level.ToString();
			dialog.RewardLabel.nonLocalizedText = reward == null ? string.Empty : RewardText(reward);
			dialog._onClose = onClose;
			dialog.Init();
			return dialog;
		}

		private static string RewardText(RewardRef reward)
		{
			string text = string.Empty;
			if (reward.sc > 0) text += reward.sc + " " + Strings.GetString("LID_SC") + " ";
			if (reward.hc > 0) text += reward.hc + " " + Strings.GetString("LID_HC") + " ";
			if (reward.tc > 0) text += reward.tc + " " + Strings.GetString("LID_TC");
			return text.Trim();
		}

		public void OnOKTapped()
		{
			Destroy();
			LangUtils.InvokeEvent(_onClose);
		}
	}
}
