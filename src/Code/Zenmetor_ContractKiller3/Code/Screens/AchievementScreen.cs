using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// GlucnAchievementsManager's achievements, one plate each (and one text line each in ListLabel).
	public class AchievementScreen : BaseScreen
	{
		private const string PLATE_PATH = "ChinaAndroid/Prefabs/GlucnAchievements/GlucnAchievementsPlate";

		public LabelLocalization ListLabel;
		public UIScrollView ScrollView;
		public UIGrid UIGrid;

		public override string TopPanelTitle
		{
			get { return "LID_ACHIEVEMENTS"; }
		}

		public override BottomBoard.Category BottomBoardCategory
		{
			get { return BottomBoard.Category.None; }
		}

		protected override void OnActivate()
		{
			GlucnAchievementsManager.Init();
			UnityExtensions.DestroyChilds(UIGrid.transform);
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			foreach (GlucnAchievementsItem item in GlucnAchievementsManager.achievements)
			{
				GameObject plate = (GameObject)Instantiate(Resources.Load(PLATE_PATH));
				plate.PlaceUnder(UIGrid.transform);
				plate.GetComponent<GlucnAchievementsPlate>().Init(item);
				text.Append(item.Name).Append("  ").Append(item.CountText).Append("\n");
			}
			ListLabel.nonLocalizedText = text.ToString();
			UIGrid.Reposition();
			ScrollView.ResetPosition();
		}
	}
}
