/*
 * Reference record holding a tier, a lid, two icon paths and the steal_from_supply and
 * steal_from_vault values.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class BaseInfoRef : EntityRef, ITierRef
    {
        public float tier { get; set; }
        public string lid { get; set; }
        public string iconPath { get; set; }
        public string upgradeIconPath { get; set; }
        public float steal_from_supply { get; set; }
        public float steal_from_vault { get; set; }
    }
}
