/*
 * Grenade weapon record extending GrenadeWeaponRef with one sticky_sound_id string.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class StickyGrenadeWeaponRef : GrenadeWeaponRef
    {
        public string sticky_sound_id;
    }
}
