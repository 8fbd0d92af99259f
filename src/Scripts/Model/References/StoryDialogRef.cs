namespace Zenmetor.ContractKiller3.Model
{
	public class StoryDialogRef : EntityRef
	{
		public enum Placement
		{
			AfterMission
		}

		public string mission;
		public Placement placement;
		public string lid_title;
		public string lid_text;
	}
}
