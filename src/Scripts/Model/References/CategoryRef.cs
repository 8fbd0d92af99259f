namespace Zenmetor.ContractKiller3.Model
{
	public class CategoryRef : EntityRef
	{
		public bool in_store;
		public string lid;
		public string lid_description;
	}
}
