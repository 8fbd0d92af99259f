namespace Zenmetor
{
	// A count-down split over two labels: hours and minutes.
	public class UITimerLabelSeparated : UITimer
	{
		public LabelLocalization HoursLabel;
		public LabelLocalization MinutesLabel;

		public override void UpdateTimer(int seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			HoursLabel.nonLocalizedText = (seconds / 3600).ToString("D2");
			MinutesLabel.nonLocalizedText = (seconds / 60 % 60).ToString("D2");
		}
	}
}
