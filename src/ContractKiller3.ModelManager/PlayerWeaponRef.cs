/*
 * Holds the full parameter set for one player weapon: fire rate, clip and reload, critical hits,
 * dispersion and recoil (each with a zoomed twin), burst and zoom FOV values, prefab and icon
 * paths, overheating, projectile settings, sounds, and charged-fire values. It extends WeaponRef,
 * so base damage, the per-target multipliers, power and the silenced flag come from there. The
 * class has no behaviour of its own; it only stores values.
 */
using System;

namespace Zenmetor.ContractKiller3.Model
{
    /// <summary>
    /// Fire modes for a weapon; auto is the zero value, so a newly constructed PlayerWeaponRef
    /// starts with fire_type auto.
    /// </summary>
    public enum FireType { auto, onClick, charged 	}
    
    /// <summary>
    /// Members written as properties can implement interface members while plain fields cannot, so
    /// turning a property here into a field, or renaming it, may break one of the listed
    /// interfaces.
    /// </summary>
    public class PlayerWeaponRef : WeaponRef, ILocRef, IPackRef, IPlayerWeaponParamsRef, IPowerRef, IShootSoundRef, IUpgradableRef
    {
        public float bullet_speed;
        public float fire_rate { get; set; }
        public int clip_size { get; set; }

        public float reload_time { get; set; }
        public float crit_chance { get; set; }
        public float crit_damage_multiplier { get; set; }
        public float crit_cooldown { get; set; }
        
        public float headshot_damage_multiplier { get; set; }
        public float dispersion { get; set; }
        public float maxDispersion { get; set; }
        public float dispersion_inc_by_shot { get; set; }
        public float dispersion_inc_by_moving { get; set; }
        public float dispersion_dec_per_sec { get; set; }
        /// <summary>
        /// The zoom_ values mirror the non-zoom dispersion values one for one, giving a separate
        /// set for zoomed use.
        /// </summary>
        public float zoom_dispersion { get; set; }
        public float zoom_maxDispersion { get; set; }
        public float zoom_dispersion_inc_by_shot { get; set; }
        public float zoom_dispersion_inc_by_moving { get; set; }
        public float zoom_dispersion_dec_per_sec { get; set; }
        public float crosshair_wander { get; set; }
        public float recoil_vertical { get; set; }
        public float recoil_vertical_max { get; set; }
        public float recoil_horizontal { get; set; }
        public float recoil_horizontal_max { get; set; }
        public float recoil_dec_per_sec { get; set; }
        /// <summary>
        /// Same pairing for recoil: each zoom_recoil value has a non-zoom twin above.
        /// </summary>
        public float zoom_recoil_vertical { get; set; }
        public float zoom_recoil_vertical_max { get; set; }
        public float zoom_recoil_horizontal { get; set; }
        public float zoom_recoil_horizontal_max { get; set; }
        public float zoom_recoil_dec_per_sec { get; set; }

        public int bullets_per_shot { get; set; }
        public int bullets_in_burst { get; set; }
        public float damage_delta { get; set; }
        public float zooming_fov { get; set; }
        public float zooming_fov_max { get; set; }
        public float fake_zooming_fov_min_multiplier { get; set; }
        public float fake_zooming_fov_max_multiplier { get; set; }

        public float timeBeforeReloadOnScope { get; set; }
        public string prefab_third_view;
        public string prefab_store;
        public string prefab_slider;
        public string icon_hud;
        public string icon_upgrades;
        public string hud_scope;
        public string prefab_silencer;
        public string icon_special;
        public string lid_special;
        public string special_back_color;
        public string special_text_color;
        public float overheat_time { get; set; }
        public float cooling_time { get; set; }
        public float rotate_speed_in_shooting { get; set; }
        public float delay_before_start_shooting { get; set; }
        public float delay_after_stop_shooting { get; set; }

        //RPG, MORTAR, MULTILAUNCHER
        public string explosion_sound_id { get; set; }
        public float explosion_radius { get; set; }
        public string throwing_object_path { get; set; }
        public float throwing_object_lifetime { get; set; }
        public float throw_strength { get; set; }

        //Sniper
        public bool have_scope { get; set; }

        //Ammo 
        public CountableItem.Type consumableType { get; set; }
        /// <summary>
        /// lid is a property here, as it is in PlayerWeaponTypeRef and VIPEventRef, which also
        /// implement ILocRef.
        /// </summary>
        public string lid { get; set; }
        public float stars { get; set; }
        public string pack_id { get; set; }
        public string shoot_sound_id { get; set; }
        /// <summary>
        /// silenced_shoot_sound_id sits beside the inherited silenced flag from WeaponRef.
        /// </summary>
        public string silenced_shoot_sound_id { get; set; }
        public string reload_sound_id { get; set; }
        public float chargingRadius { get; set; }

        /// <summary>
        /// fire_type and type are plain fields, unlike most members above.
        /// </summary>
        public FireType fire_type;
        public WeaponType type;

        public float damage_per_charge;
        public float charges_per_second;
        public float damage_multiplier_per_charge;
        public float damage_multiplier_uncharged;
        public int max_charges;
    }
}
