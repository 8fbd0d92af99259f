using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// What the menu and missions leave out or lock while the onboarding tutorial runs, from its saved step.
	public static class TutorialProps
	{
		private const string MYSTERY_BOX_SOUND = "mystery_box_roll";

		private static TutorialData.Step Step
		{
			get
			{
				if (Env.play == null || Env.play.rules == null || Env.play.rules.gameState == null || Env.play.rules.gameState.TutorialData == null)
					return TutorialData.Step.Completed;
				return Env.play.rules.gameState.TutorialData.GetCurrentStep();
			}
		}

		public static bool InProgress { get { return Step != TutorialData.Step.Completed; } }

		public static bool PVPIsFree { get { return Step == TutorialData.Step.PVP; } }

		public static bool HomeLocked { get { return Before(TutorialData.Step.After_Mission_006); } }
		public static bool StoreLocked { get { return InProgress; } }
		public static bool SocialLocked { get { return InProgress; } }
		public static bool PvPLocked { get { return Before(TutorialData.Step.PVP); } }
		public static bool BaseUpgradeLocked { get { return Before(TutorialData.Step.Base); } }
		public static bool CollectSupplyPromotionLocked { get { return Before(TutorialData.Step.Collect); } }

		// The steps after the campaign part lead to other tabs.
		public static bool CampaignLocked
		{
			get
			{
				TutorialData.Step step = Step;
				return step >= TutorialData.Step.PVP && step <= TutorialData.Step.Collect;
			}
		}

		public static bool BankDisabled { get { return InProgress; } }
		public static bool IgnoreEnergyButton { get { return InProgress; } }
		public static bool DoNotShowBuyButtons { get { return InProgress; } }
		public static bool HideWeaponUpgrade { get { return InProgress; } }
		public static bool SkipAutoselectUpgrade { get { return InProgress; } }
		public static bool BlockThirdCurrency { get { return InProgress; } }
		public static bool HideForfeitInPause { get { return InProgress; } }

		// True when a contextual tutorial may show: not in the missions the onboarding guides on the HUD itself.
		public static bool MissionCantContainContextualTutorial
		{
			get
			{
				TutorialData.Step step = Step;
				return step != TutorialData.Step.Start && step != TutorialData.Step.Mission_001 && step != TutorialData.Step.Mission_005;
			}
		}

		public static string MysteryBoxSound { get { return MYSTERY_BOX_SOUND; } }

		public static bool MissionStartedByTutorial(string missionId)
		{
			if (!InProgress)
				return false;
			MissionRef mission = Env.play.reference.Get<MissionRef>(missionId);
			return mission != null && mission.tutorial;
		}

		private static bool Before(TutorialData.Step step)
		{
			return InProgress && Step < step;
		}
	}
}
