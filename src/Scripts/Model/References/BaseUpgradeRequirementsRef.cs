namespace Zenmetor.ContractKiller3.Model
{
	public class BaseUpgradeRequirementsRef : UpgradeRequirementsRef
	{
		public override void CacheReference(IReference reference)
		{
			base.CacheReference(reference);
			var unitSet = reference.Get<BaseUnitSetRef>(upgradable_item_id);
		}
	}
}
