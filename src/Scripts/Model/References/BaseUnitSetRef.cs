/*
 * Reference record for a base unit set with a power value, a lid and a description lid.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3.Model
{
    public class BaseUnitSetRef : EntityRef, ILocRef, IPowerRef, IUpgradableRef
    {
        public string lid_description;

        public int power { get; set; }

        public string lid { get; set; } 
    }
}
