using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class PlayerLevelRef : EntityRef
	{
		public int level_index;
		public int level_experience;
		public string level_reward_id;
		public RewardRef level_reward;
		public List<int> pvp_find_prices_int = new List<int>();

		public override void CacheReference(IReference iReference)
		{
			base.CacheReference(iReference);
			level_reward = string.IsNullOrEmpty(level_reward_id) ? null : iReference.Get<RewardRef>(level_reward_id);
		}
	}
}
