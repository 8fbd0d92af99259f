using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public class MysteryBoxRef : StoreItemRef
	{
		public class Item
		{
			public string storeItemId;
			public int weight;
		}

		public List<Item> items = new List<Item>();
	}
}
