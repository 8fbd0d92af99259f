/*
 * Collects the reference entries of type T, in the order of the given ids, whose upgradable item
 * matches itemId; upgrades for other items are skipped.
 */
using Zenmetor.ContractKiller3.Model;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public static class InventoryUtils
    {
        public static List<T> GetUpgradesRef<T>(IReference reference, List<string> allUpgrades, string itemId) where T : UpgradeRef
        {
            List<T> upgradesRef = new List<T>();
            foreach (string weaponUpgradeId in allUpgrades)
            {
                T upgrade = reference.Find<T>(weaponUpgradeId);
                if (upgrade.upgradable_item_id == itemId)
                {
                    upgradesRef.Add(upgrade);
                }
            }
            return upgradesRef;
        }
    }
}
