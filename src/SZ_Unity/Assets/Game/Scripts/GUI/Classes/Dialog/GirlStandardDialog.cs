using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A two-choice dialog told by the girl: each button runs its callback and closes.
	public class GirlStandardDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/GirlStandardDialog";

		public LabelLocalization Title;
		public LabelLocalization Message;
		public LabelLocalization FirstButtonLabel;
		public LabelLocalization SecondButtonLabel;

		private Action _onFirst;
		private Action _onSecond;

		public static GirlStandardDialog Create(string title, string message, string firstText, Action onFirst, string secondText, Action onSecond)
		{
			GirlStandardDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as GirlStandardDialog;
			dialog.Title.nonLocalizedText = title;
			dialog.Message.nonLocalizedText = message;
			dialog.FirstButtonLabel.nonLocalizedText = firstText;
			dialog.SecondButtonLabel.nonLocalizedText = secondText;
			dialog._onFirst = onFirst;
			dialog._onSecond = onSecond;
			dialog.Init();
			return dialog;
		}

		public void OnFirstTapped()
		{
			Destroy();
			LangUtils.InvokeEvent(_onFirst);
		}

		public void OnSecondTapped()
		{
			Destroy();
			LangUtils.InvokeEvent(_onSecond);
		}
	}
}
