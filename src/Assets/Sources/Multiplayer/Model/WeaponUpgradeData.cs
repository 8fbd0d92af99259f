/*
 * Serializable record of one upgrade id; Create returns a new instance with Id set to the
 * argument.
 */
using System;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class WeaponUpgradeData
    {
        public string Id;

        public static WeaponUpgradeData Create(string id)
        {
            return new WeaponUpgradeData
            {
                Id = id
            };
        }
    }
}
