/*
 * Sentry gun settings added to the defensive unit data: damage values and radii, fire rate,
 * rotation and spin-up times, shooting interval and duration ranges, and sound ids for rotation,
 * spin-up, activation and death. All of them are plain get/set properties.
 */
namespace Zenmetor.ContractKiller3.Model
{
    public class SentryGunRef : DefensiveUnitRef, IBaseDamageRef
    {
        public bool is_stun { get; set; }
        public float dispersion { get; set; }
        public float damage_value { get; set; }
        public float damage_through_cover { get; set; }
        public float damage_reduced { get; set; }
        public float fire_rate { get; set; }
        public float rotation_time { get; set; }
        public float spinup_time { get; set; }
        public float full_dmg_radius { get; set; }
        public float reduced_dmg_radius { get; set; }
        public float shooting_interval_min { get; set; }
        public float shooting_interval_max { get; set; }
        public float shooting_duration_min { get; set; }
        public float shooting_duration_max { get; set; }

        public string rotation_sound_id { get; set; }
        public string spinup_start_sound_id { get; set; }
        public string spinup_end_sound_id { get; set; }
        public string spinup_loop_sound_id { get; set; }
        public string activate_sound_id { get; set; }
        public string death_sound_id { get; set; }
    }
}
