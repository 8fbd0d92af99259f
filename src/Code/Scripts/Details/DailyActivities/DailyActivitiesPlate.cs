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
		private DailyActivitiesItem activities;
		public void Init(DailyActivitiesItem _activities)
		{
			activities = _activities;

			ActiveDescriptionLabel.nonLocalizedText = string.Format(activities.ActivityDes,activities.TargetAmount);
			RewardLabel.nonLocalizedText = AGlucnUtils.GetString("glucn_dailyactivities_reward_text");
			RewardIcon.spriteName = activities.SpriteName;
			RewardIcon.transform.Find("NumberAward").GetComponent<UILabel>().text = "x" + activities.RewardAmount;
			ProcessLabel.nonLocalizedText = activities.CurrentAmount + "/" + activities.TargetAmount;

			RefreshFinishedGroup();

			if((DailyActivitiesManager.Instance.eventActivities != null) && (DailyActivitiesManager.Instance.eventActivities.eventDailyActivities.Contains(activities)))
			{
				EventGroup.SetActive(true);
				UILabel eventLabel = EventGroup.transform.Find("EventTimeLabel").GetComponent<UILabel>();
				string startTimeLabelStr = string.Format(AGlucnUtils.GetString("glucn_dailybonus_timezone"),DailyActivitiesManager.Instance.eventActivities.StartTime.Year,DailyActivitiesManager.Instance.eventActivities.StartTime.Month,DailyActivitiesManager.Instance.eventActivities.StartTime.Day);
				string endTimeLabelStr = string.Format(AGlucnUtils.GetString("glucn_dailybonus_timezone"),DailyActivitiesManager.Instance.eventActivities.EndTime.Year,DailyActivitiesManager.Instance.eventActivities.EndTime.Month,DailyActivitiesManager.Instance.eventActivities.EndTime.Day);
			
				eventLabel.text = startTimeLabelStr + " - " +endTimeLabelStr;
			}
		}
		
		public void RefreshFinishedGroup()
		{
			if(activities.CanClaim())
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
		
		public void RefreshReceivedGroup()
		{
			if(!activities.AlreadyGet)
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
		
		public void OnGoTapped()
		{
			switch(activities.ActivityType)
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
		
		public void OnReceivedTapped()
		{
			DailyActivitiesManager.Instance.PreGetBonus(activities);
			activities.AlreadyGet = true;
			RefreshReceivedGroup();
		}
	}

}
