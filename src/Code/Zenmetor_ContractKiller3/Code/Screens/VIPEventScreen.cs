using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The running VIP event (BottomBoard's VIP tab): its time left, the hard currency spent during it,
	// the VIP level reached, the progress to the next goal and that goal's rewards; buying opens the bank.
	public class VIPEventScreen : BaseScreen
	{
		private const string REWARD_PLATE_PATH = "GUI/Menu/Prefabs/VIPEventRewardPartPlateLarge";

		public WatchdogTimerPlate TimerPlate;
		public LabelLocalization LevelLabel;
		public LabelLocalization SpentLabel;
		public LabelLocalization ToNextGoalLabel;
		public UISlider ProgressBar;
		public EventRewards NextReward;
		public GameObject NextGoalGroup;
		public GameObject CompletedGroup;

		public override string TopPanelTitle
		{
			get
			{
				VIPEventRef vipEvent = Env.play.rules.RefreshAndGetCurrentVIPEvent();
				return vipEvent != null ? vipEvent.Get_lid() : "LID_VIP_EVENT_SCREEN_TITLE";
			}
		}

		public override BottomBoard.Category BottomBoardCategory
		{
			get { return BottomBoard.Category.VIP; }
		}

		public void OnBuyTapped()
		{
			TopBoard.OpenBank();
		}

		protected override void OnActivate()
		{
			VIPEventRef vipEvent = Env.play.rules.RefreshAndGetCurrentVIPEvent();
			WatchdogItem item = vipEvent != null ? Env.watchdog.GetItem(vipEvent.id) : null;
			TimerPlate.gameObject.SetActive(item != null);
			if (item != null)
				TimerPlate.Init(item);

			int spent = Env.play.GetCurrentVIPEventHCSpent();
			SpentLabel.nonLocalizedText = spent.ToString("n0");

			VIPEventRewardRef top = Env.play.GetTopVIPRewardForLevel(Env.play.GetCurrentVIPLevel());
			LevelLabel.nonLocalizedText = top != null ? Strings.GetString(top.lid_level) : string.Empty;

			VIPEventRewardRef prev = Env.play.GetPrevVIPGoal();
			VIPEventRewardRef next = Env.play.GetNextVIPGoal();
			NextGoalGroup.SetActive(next != null);
			CompletedGroup.SetActive(vipEvent != null && next == null);
			if (next != null)
			{
				int from = prev != null ? prev.hc_goal : 0;
				ProgressBar.value = next.hc_goal > from ? (float)(spent - from) / (next.hc_goal - from) : 1f;
				ToNextGoalLabel.nonLocalizedText = Env.play.GetHCToVIPReward().ToString("n0");
				NextReward.Init(next.store_item_ids, next.exclusive, Utils.Load(REWARD_PLATE_PATH) as GameObject);
			}
			else
			{
				ProgressBar.value = vipEvent != null ? 1f : 0f;
			}
		}
	}
}
