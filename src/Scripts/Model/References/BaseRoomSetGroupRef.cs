/*
 * Groups base room sets by level. Once the reference is cached, it splits the comma list in
 * upgrades_required into the ids that GetRequiredUpgrades returns.
 */
using System.Collections.Generic;
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public class BaseRoomSetGroupRef : EntityRef
    {
        public int level;
        public string upgrades_required;

        private string[] _upgradesRequired;

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);
            // The split array must exist before CheckUpgrades walks it.
            CacheUpgrades();
            CheckUpgrades(reference);
        }

        public IEnumerable<string> GetRequiredUpgrades()
        {
            return _upgradesRequired;
        }

        private void CacheUpgrades()
        {
            // A null list becomes an empty array, so callers get no null. Otherwise "a,b" becomes
            // ["a","b"] without trimming, and an empty string gives one empty id.
            if (upgrades_required == null)
                _upgradesRequired = new string[0];
            else
            {
                try
                {
                    _upgradesRequired = upgrades_required.Split(',');
                }
                catch (Exception)
                {

                }
            }
        }

        private void CheckUpgrades(IReference reference)
        {
            foreach (var upgradeId in _upgradesRequired)
            {
                var upgradeRef = reference.Find<BaseUpgradeRef>(upgradeId);
            }
        }
    }
}
