namespace Zenmetor.ContractKiller3.Model
{
	public class LimitedTimeOfferRef : EntityRef
	{
		public int level;
		public string mission_id;
		public int duration_hours;
		public string item_pack_1;
		public string item_pack_2;
	}
}
