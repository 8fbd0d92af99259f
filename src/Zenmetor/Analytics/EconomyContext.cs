namespace Analytics
{
	// An item given or taken, for the economy events.
	public class EconomyContext
	{
		public string itemId;
		public string itemCategoryId;
		public int itemAmount;

		public override string ToString()
		{
			return itemId + " (" + itemCategoryId + ") x" + itemAmount;
		}
	}
}
