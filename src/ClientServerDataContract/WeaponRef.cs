/*
 * Base weapon record with stun flag, base damage, per-target multipliers and power as properties,
 * plus a plain silenced field.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class WeaponRef : EntityRef, IBaseDamageRef, IDamageRef, IPowerRef
    {
        public bool is_stun { get; set; }
        public float damage_value { get; set; }
        public float human_multiplier { get; set; }
        public float turrets_multiplier { get; set; }
        public float explosives_multiplier { get; set; }
        public int power { get; set; }
        public bool silenced;
    }
}
