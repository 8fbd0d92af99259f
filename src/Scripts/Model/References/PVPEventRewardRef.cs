namespace Zenmetor.ContractKiller3.Model
{
	public class PVPEventRewardRef : RewardRef
	{
		public long place_from;
		public long place_to;
		public long score;
		public float progress;
	}
}
