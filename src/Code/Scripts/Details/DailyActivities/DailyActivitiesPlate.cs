/*
 * Shows one daily activity: its description, reward, progress, claim state and, for event items,
 * the event dates. Init fills every label from the item and then calls RefreshFinishedGroup, which
 * calls RefreshReceivedGroup only for claimable items. OnReceivedTapped pays through the manager
 * and redraws the claim buttons. OnGoTapped sends the player to a screen where the activity can be
 * progressed.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class DailyActivitiesPlate : MonoBehaviour 
	{
		public UIButton ReceivedButton;
		public UIButton ClosedButton;
		public GameObject UnFinished;
		public GameObject Finished;
		public GameObject EventGroup;
		public LabelLocalization ActiveDescriptionLabel;
		public LabelLocalization RewardLabel;
		public LabelLocalization ProcessLabel;
		public UISprite RewardIcon;
		private DailyActivitiesItem activity;
		public void Init(DailyActivitiesItem item)
		{
			activity = item;

			// The description is a format string whose {0} receives the target amount. Progress
			// reads as current/target, for example 3/5.
			ActiveDescriptionLabel.nonLocalizedText = string.Format(activity.ActivityDes,activity.TargetAmount);
			RewardLabel.nonLocalizedText = AGlucnUtils.GetString("glucn_dailyactivities_reward_text");
			RewardIcon.spriteName = activity.SpriteName;
			RewardIcon.transform.Find("NumberAward").GetComponent<UILabel>().text = "x" + activity.RewardAmount;
			ProcessLabel.nonLocalizedText = activity.CurrentAmount + "/" + activity.TargetAmount;

			RefreshFinishedGroup();

			// The event badge appears only when the manager's current event lists this item. The
			// start and end dates are each formatted from year, month and day.
			if((DailyActivitiesManager.Instance.eventActivities != null) && (DailyActivitiesManager.Instance.eventActivities.eventDailyActivities.Contains(activity)))
			{
				EventGroup.SetActive(true);
				UILabel eventLabel = EventGroup.transform.Find("EventTimeLabel").GetComponent<UILabel>();
				string startTimeLabelStr = string.Format(AGlucnUtils.GetString("glucn_dailybonus_timezone"),DailyActivitiesManager.Instance.eventActivities.StartTime.Year,DailyActivitiesManager.Instance.eventActivities.StartTime.Month,DailyActivitiesManager.Instance.eventActivities.StartTime.Day);
				string endTimeLabelStr = string.Format(AGlucnUtils.GetString("glucn_dailybonus_timezone"),DailyActivitiesManager.Instance.eventActivities.EndTime.Year,DailyActivitiesManager.Instance.eventActivities.EndTime.Month,DailyActivitiesManager.Instance.eventActivities.EndTime.Day);
			
				eventLabel.text = startTimeLabelStr + " - " +endTimeLabelStr;
			}
		}
		
		/// <summary>
		/// Claim buttons matter only once the item can be claimed, so RefreshReceivedGroup runs
		/// only in that branch.
		/// </summary>
		public void RefreshFinishedGroup()
		{
			if(activity.CanClaim())
			{
				Finished.SetActive(true);
				UnFinished.SetActive(false);
				RefreshReceivedGroup();
			}
			else
			{
				Finished.SetActive(false);
				UnFinished.SetActive(true);
			}
		}
		
		/// <summary>
		/// For an item already claimed, the claim button is replaced by the closed one, and that
		/// button's component is disabled.
		/// </summary>
		public void RefreshReceivedGroup()
		{
			if(!activity.AlreadyGet)
			{
				ReceivedButton.gameObject.SetActive(true);
				ClosedButton.gameObject.SetActive(false);
			}
			else
			{
				ReceivedButton.gameObject.SetActive(false);
				ClosedButton.gameObject.SetActive(true);
				ClosedButton.enabled = false;
			}
		}
		
		/// <summary>
		/// PvP activities and base upgrades show a tip instead while the tutorial is in progress.
		/// Weapon upgrades are not gated, and every other type opens the PvE campaign.
		/// </summary>
		public void OnGoTapped()
		{
			switch(activity.ActivityType)
			{
			case DailyActivitiesManager.ActivitiesType.pvp:
			case DailyActivitiesManager.ActivitiesType.pvp_win:
			case DailyActivitiesManager.ActivitiesType.pvp_win_inarow:
				if(Env.play.rules.gameState.TutorialData.InProgress() )
				{
					TipsDialog.Create(AGlucnUtils.GetString("LID_NOT_ENOUGH_TC_TITLE"), AGlucnUtils.GetString("glucn_daily_activities_unlocked"));
				}
				else
				{
					ScreensManager.Instance.SwitchTo<PVPLandingScreen>(true);
				}
				break;
			case DailyActivitiesManager.ActivitiesType.upgrade_base:
				if(Env.play.rules.gameState.TutorialData.InProgress() )
				{
					TipsDialog.Create(AGlucnUtils.GetString("LID_NOT_ENOUGH_TC_TITLE"), AGlucnUtils.GetString("glucn_daily_activities_unlocked"));
				}
				else
				{
					DailyActivitiesManager.Instance.GOTOUpgradeBase();
				}
				break;
			case DailyActivitiesManager.ActivitiesType.upgrade_weapon:
				DailyActivitiesManager.Instance.GOTOUpgradeWeapon();
				break;
			default:
				ScreensManager.Instance.SwitchTo<PVECampaignScreen>();
				break;
			}
		}
		
		/// <summary>
		/// The reward is paid before AlreadyGet is set, and the refresh then hides the claim button
		/// and shows the closed one.
		/// </summary>
		public void OnReceivedTapped()
		{
			DailyActivitiesManager.Instance.PreGetBonus(activity);
			activity.AlreadyGet = true;
			RefreshReceivedGroup();
		}
	}

}
