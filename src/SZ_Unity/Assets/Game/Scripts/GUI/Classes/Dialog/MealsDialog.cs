using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// The server-configured free meal (energy gift) of the landing screen.
	public class MealsDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/MealsDialog";

		public static string meal;

		public LabelLocalization MealLabel;

		private LandingScreen _landing;

		public static void PrepareMeals_byCheat()
		{
			meal = null;
		}

		public static MealsDialog Create(LandingScreen landing)
		{
			MealsDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as MealsDialog;
			dialog._landing = landing;
			dialog.MealLabel.nonLocalizedText = meal == null ? string.Empty : Strings.GetString(meal);
			dialog.Init();
			return dialog;
		}

		public void OnCloseTapped()
		{
			Destroy();
			if (_landing != null)
				_landing.MealsButton.SetActive(meal != null);
		}
	}
}
