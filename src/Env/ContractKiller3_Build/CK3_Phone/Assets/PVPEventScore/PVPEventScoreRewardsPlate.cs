using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A score milestone of a PVP event: the score to reach, its rewards, and whether it is reached.
	public class PVPEventScoreRewardsPlate : MonoBehaviour
	{
		private const string PLATE_RESOURCE_PATH = "GUI/Menu/Prefabs/PVPEventRewardPlate";

		public LabelLocalization Score;
		public GameObject Complete;
		public EventRewards Rewards;

		public void Init(List<string> itemIds, bool isComplete, bool grand, long milestone, UIScrollView scrollView)
		{
			Score.nonLocalizedText = milestone.ToString("n0");
			Complete.SetActive(isComplete);
			Rewards.Init(itemIds, grand, Utils.Load(PLATE_RESOURCE_PATH) as GameObject);
			GetComponent<UIDragScrollView>().scrollView = scrollView;
		}
	}
}
