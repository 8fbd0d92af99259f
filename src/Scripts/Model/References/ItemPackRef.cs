using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class ItemPackRef : StoreItemRef
	{
		public List<string> store_item_ids = new List<string>();
	}
}
