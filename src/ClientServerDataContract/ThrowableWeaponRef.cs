/*
 * Base record for thrown weapons: prefab path, three sound ids, a description lid and range.
 */
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Model
{
    public class ThrowableWeaponRef : WeaponRef
    {
        public string prefab_path;
        public string sound_id;
        public string throw_sound_id;
        public string fetch_sound_id;
        public string lid_description;
        public float range;
    }
}
