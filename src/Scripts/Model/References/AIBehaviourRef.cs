using Zenmetor.ContractKiller3.AI.Humanoid;

namespace Zenmetor.ContractKiller3.Model
{
    /// <summary>
    /// Tuning for one humanoid AI behaviour. Most timings come as min/max pairs.
    /// </summary>
    public class AIBehaviourRef : EntityRef
    {
        /// <summary>
        /// Values are lower-case names. Renaming one changes the text it converts to and from.
        /// </summary>
        public enum BehaviourType
        {
            normal,
            sniper,
            rocketeer,
            juggernaut,
        };

        /// <summary>
        /// Picks the behaviour kind. The fields after the sniper heading are grouped under it, and
        /// the jg_ fields form their own group.
        /// </summary>
        public BehaviourType behaviour_type;

        /// <summary>
        /// Timing ranges and probabilities used while the AI is at peace.
        /// </summary>
        public float peace_min_pause_before_action;
        public float peace_max_pause_before_action;
        public float peace_min_time_on_node;
        public float peace_max_time_on_node;
        public float peace_default_random_animation_probability;
        public float peace_default_switch_pose_probability;

        public bool allow_shooting_when_alerted;
        public int alert_burst_size_min;            // minus one burst added on top of this value to account player cornereffect on damage
        public int alert_burst_size_max;            // minus one burst added on top of this value to account player cornereffect on damage

        public float low_alert_pause_min_duration;          // seek reactions //two different ranges of reaction: for sniper and
        public float low_alert_pause_max_duration;          // ...cover and attack for assault
        public float low_alert_reaction_probabiility;       // probability of enemy noticing player at all
        public float low_alert_additional_action_probability; // probability of mini seeks following initial reaction

        public float low_alert_long_range_threshold_meters; // distance at which enemy no longer reacts immediately in case of low alert
        public float low_alert_long_range_min_seek_duration;
        public float low_alert_long_range_max_seek_duration;

        public float alert_one_step_closer_distance;        // how far away player must be to trigger approach reaction

        public float covered_state_min_delay_before_action_attempts;
        public float covered_state_max_delay_before_action_attempts;

        public float repeat_rate_for_action_attempts;       // min delay of repetitive aiming/bursting attempts

        public float shooting_session_min_aiming_time;
        public float shooting_session_max_aiming_time;

        public float shooting_session_min_overall_time;
        public float shooting_session_max_overall_time;

        // NOTE: burst phase refers to the shooting during one session
        //  includes both aiming time & "shoot-firerate-shoot"

        public float shooting_session_min_burst_time;
        public float shooting_session_max_burst_time;
        public float shooting_session_min_pause_time;
        public float shooting_session_max_pause_time;
        // total <= shooting session

        public float shooting_session_burst_hit_probability;      // what are chances this behaviour expects
                                                                  //  AI to hit player's body &
                                                                  //  thus deal damage in this session

        //
        // Following properties are for sniper AI
        //
        public float sniper_min_flash_time;
        public float sniper_max_flash_time;


        /// <summary>
        /// Two separate switches: whether relocation happens at all, and whether it uses tickets.
        /// </summary>
        public bool allow_relocation;
        public bool use_relocation_tickets;
        /// <summary>
        /// A portion of remaining health. Once health falls to it, relocation is wanted at once.
        /// </summary>
        public float hp_portion_left_when_start_want_to_relocate_asap;
        public int min_shooting_sessions_before_relocation_desired;
        // same, as previous, to give AI more diversity
        public int max_shooting_sessions_before_relocation_desired;
        // how long AI is willing to stay on one node (in seconds)
        public float min_time_on_node_before_relocation_allowed;
        
        public float jg_path_node_wait_min_time;
        public float jg_path_node_wait_max_time;

        public float jg_shooting_phase_min_time;
        public float jg_shooting_phase_max_time;

        public float jg_idle_phase_min_time;
        public float jg_idle_phase_max_time;

        /// <summary>
        /// Bounds for the model's scale.
        /// </summary>
        public float model_scale_min;
        public float model_scale_max;
        public WeaponGrip weapon_grip;

        /// <summary>
        /// Reload duration for this behaviour, kept apart from GuardRef.reload_time.
        /// </summary>
        public float reload_time;

        public bool knife_vulnerability;    // need avoid ability to knife attack crawling AIs
    }
}
