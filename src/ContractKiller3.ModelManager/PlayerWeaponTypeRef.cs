/*
 * Localized record that ties a lid to one WeaponType value.
 */
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Model
{
    public class PlayerWeaponTypeRef : EntityRef, ILocRef
    {
        public string lid { get; set; }
        public WeaponType weapon_type;
    }
}
