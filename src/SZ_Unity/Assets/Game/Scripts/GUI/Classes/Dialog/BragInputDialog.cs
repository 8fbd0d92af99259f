using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// After a won duel: a brag text sent to the defender's mail (Play.SendDefenseBragMail).
	public class BragInputDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/BragInputDialog";

		public UIInput Input;

		private Action _onClose;

		public static BragInputDialog Create(Action onClose)
		{
			BragInputDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as BragInputDialog;
			dialog._onClose = onClose;
			dialog.Init();
			return dialog;
		}

		public void OnSendTapped()
		{
			if (!string.IsNullOrEmpty(Input.value))
				Env.play.SendDefenseBragMail(Input.value);
			Close();
		}

		public void OnCloseTapped()
		{
			Close();
		}

		private void Close()
		{
			Destroy();
			LangUtils.InvokeEvent(_onClose);
		}
	}
}
