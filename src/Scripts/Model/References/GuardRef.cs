/*
 * Guard unit settings covering shooting, vision cone, explosion damage and ragdoll timing, plus a
 * behaviour list built from a comma string.
 */
using System.Linq;
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public class GuardRef : DefensiveUnitRef, IBaseDamageRef
    {
        /// <summary>
        /// Initial values are one pellet per shot and a vision cone 10 long, 1 wide at the base and
        /// 180 degrees across.
        /// </summary>
        public int pellets_per_shot = 1;
        public float vision_cone_length = 10f;
        public float vision_cone_base_width = 1f;
        public float vision_cone_angle = 180f; // degrees
        public float cover_damage_value;
        public float explosion_inner_radius;
        public float explosion_outer_radius;
        public float outer_damage;
        public string prefab_third_view; // for "MsgManMissionFail"
        public int bullets_in_burst;
        public float fire_rate;
        public float reload_time;
        public int clip_size;
        public float dispersion;
        public bool headshot_immune;        //headshots NOT deal damage
        public string behaviour;

        public float peace_time_on_node;
        public float peace_moving_speed;

        // specifed properties for ragdoll
        public float ragdoll_bake_time;
        public float corpse_disappearance_time;

        public bool is_stun { get; set; }
        public float damage_value { get; set; }

        public string[] behaviour_list
        {
            get
            {
                // The list is rebuilt on every read, so " a, b,," gives ["a","b"]. Empties are
                // dropped before trimming, so a whitespace-only piece stays as an empty string,
                // and behaviour must be non-null.
                string[] behaviours = behaviour.Split(',').Where(s => s.Length > 0).ToArray();
                for (int i = 0; i < behaviours.Length; i++)
                {
                    behaviours[i] = behaviours[i].Trim(); //removes green-red MCF highlighting
                }
                return behaviours;
            }
        }
    }
}
