using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class PVPEventRef : EntityRef
	{
		public string lid;
		public string lid_rules;
		public List<string> reward_ids = new List<string>();
		public List<PVPEventRewardRef> rewards = new List<PVPEventRewardRef>();

		public override void CacheReference(IReference iReference)
		{
			base.CacheReference(iReference);
			rewards = reward_ids.ConvertAll(id => iReference.Get<PVPEventRewardRef>(id));
		}
	}
}
