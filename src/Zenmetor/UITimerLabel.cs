namespace Zenmetor
{
	// A count-down in one label: MM:SS, or HH:MM:SS when Hours is set.
	public class UITimerLabel : UITimer
	{
		public LabelLocalization Label;
		public bool Hours;

		// The timer usually sits on its label's object.
		void Awake()
		{
			if (Label == null)
			{
				Label = GetComponent<LabelLocalization>();
			}
		}

		public override void UpdateTimer(int seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			Label.nonLocalizedText = Hours
				? string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60)
				: string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
		}
	}
}
