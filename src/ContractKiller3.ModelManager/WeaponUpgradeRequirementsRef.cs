/*
 * Requirements entry for weapon upgrades; its caching first runs the UpgradeRequirementsRef count
 * parsing.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class WeaponUpgradeRequirementsRef : UpgradeRequirementsRef
    {
        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);

            var weapon = reference.Get<WeaponRef>(upgradable_item_id);        
        }
    }
}
