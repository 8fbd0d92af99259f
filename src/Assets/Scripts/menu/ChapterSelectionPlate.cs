/*
 * Draws one chapter tile in the selection row, showing whether the chapter's target is located,
 * not found or neutralized, plus an optional badge. Init only stores the chapter. Refresh rewrites
 * every label, block and color from the current progress, so it must run after Init and again
 * whenever progress may have changed.
 */
using System;
using Zenmetor.Localization;
using UnityEngine;

using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	public class ChapterSelectionPlate : MonoBehaviour
	{
		public const string PREFAB_PATH = "GUI/Menu/Prefabs/Map/ChapterSelectionPlate";

		public ChapterRef Chapter { get; private set; }

		public LabelLocalization ChapterName;
		public LabelLocalization BossInfo;
		public GameObject FoundBlock;
		public GameObject NotFoundBlock;
		public GameObject CompletedBlock;
		public Color BossInfoColor;

		public GameObject Badge;
		public LabelLocalization BadgeLabel;

		public void Init(ChapterRef chapter)
		{
			Chapter = chapter;		
		}

		public void Refresh()
		{
			// Counts as found when the chapter has no unlock mission, or when that mission is
			// completed.
			bool bossFound = String.IsNullOrEmpty(Chapter.unlock_after_mission) || Env.play.rules.IsMissionCompleted(Chapter.unlock_after_mission);
			bool bossKilled = Env.play.IsChapterCompleted(Chapter);
			
			// Exactly one of the three blocks is active, and completion outranks found.
			CompletedBlock.SetActive(bossKilled);
			FoundBlock.SetActive(!bossKilled && bossFound);
			NotFoundBlock.SetActive(!bossKilled && !bossFound);
			
			ChapterName.nonLocalizedText = Strings.GetString(Chapter.lid_episode);

			BossInfo.nonLocalizedText = bossKilled
				? Strings.GetString("LID_NEUTRALIZED")
				: bossFound
					? Strings.GetString("LID_TARGET_LOCATED")
					: Strings.GetString("LID_TARGET_NOT_FOUND");

			Badge.SetActive(Env.play.IsWithBadge(Chapter));
			BadgeLabel.nonLocalizedText = Chapter.Get_lid_badge_text();
			
			// Both colors depend only on bossFound, so a tile whose target was not found is grey.
			BossInfo.GetComponent<UILabel>().color = bossFound ? BossInfoColor : Color.gray;
			ChapterName.GetComponent<UILabel>().color = bossFound ? Color.white : Color.gray;
		}
	}
}
