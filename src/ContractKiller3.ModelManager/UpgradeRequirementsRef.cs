/*
 * Requirements record for an item's upgrades whose comma-separated upgrade_counts string is parsed
 * into the UpgradeCounts integer list when the record is cached; a null or empty string leaves the
 * list empty.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public abstract class UpgradeRequirementsRef : EntityRef
    {
        public string upgradable_item_id;
        public string upgrade_counts;
        public int upgrade_tier;
        
        private List<int> _upgradeCounts = new List<int>();
        public List<int> UpgradeCounts{ get{ return _upgradeCounts; } }

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);

            if(!string.IsNullOrEmpty(upgrade_counts))
            {
                SplitCounts(reference);
            }

            var levels = reference.GetAll<UpgradeRef>().FindAll(u=>u.upgradable_item_id == upgradable_item_id);
            foreach (var level in levels)
            {
                
            }

            for (int i = 0; i <= UpgradeCounts.Count; i++)
            {
                var upgrade = levels.Find(u=>u.level == i);
            }
            
        }

        private void SplitCounts(IReference reference)
        {
            // "3,5,8" gives [3,5,8]; Int32.Parse accepts surrounding spaces but throws on an empty
            // segment such as "3,,5".
            var counts = upgrade_counts.Split(new[]{','});
            foreach (var count in counts)
            {
                _upgradeCounts.Add(System.Int32.Parse(count));
            }
        }

    }
}
