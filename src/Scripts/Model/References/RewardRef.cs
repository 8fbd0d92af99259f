using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class RewardRef : EntityRef
	{
		public int sc;
		public int hc;
		public int tc;
		public int vp;
		public int xp;
		public List<string> store_item_ids = new List<string>();
	}
}
