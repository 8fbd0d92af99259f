namespace Zenmetor.ContractKiller3
{
	// The list of GlucnAchievementsManager's achievements, one text line each.
	public class AchievementScreen : BaseScreen
	{
		public LabelLocalization ListLabel;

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
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			foreach (GlucnAchievementsItem item in GlucnAchievementsManager.achievements)
				text.Append(item.Name).Append("  ").Append(item.CountText).Append("\n");
			ListLabel.nonLocalizedText = text.ToString();
		}
	}
}
