using System.Text;

namespace Zenmetor.ContractKiller3
{
	// The notices of NoticeManager, one after another in a scrolling text.
	public class NoticeScreen : BaseScreen
	{
		public LabelLocalization TitleLabel;
		public LabelLocalization TextLabel;
		public UIScrollView ScrollView;

		public override string TopPanelTitle
		{
			get { return "LID_NOTICE_SCREEN_TITLE"; }
		}

		public override BottomBoard.Category BottomBoardCategory
		{
			get { return BottomBoard.Category.None; }
		}

		protected override void OnActivate()
		{
			var notices = NoticeManager.Instance.Notices;
			TitleLabel.nonLocalizedText = notices.Count > 0 ? notices[0].Title : string.Empty;

			StringBuilder text = new StringBuilder();
			for (int i = 0; i < notices.Count; i++)
			{
				if (i > 0)
					text.Append("\n\n").Append(notices[i].Title).Append("\n");
				text.Append(notices[i].Text);
			}
			TextLabel.nonLocalizedText = text.ToString();
			ScrollView.ResetPosition();
		}
	}
}
