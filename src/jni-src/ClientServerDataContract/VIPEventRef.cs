/*
 * Event record whose rewards are resolved from reward_ids when cached and kept sorted by hc. The
 * Get_ methods return each field through GetOverrideOrDefault, keyed by the field's own name, so
 * callers wanting overridden values use them rather than the raw fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenmetor.ContractKiller3.Model
{
    public class VIPEventRef : EntityRef, ILocRef, IOverridableRef
    {
        public string lid { get; set; }
        public DateTime begin_date_utc;
        public int duration_hours;
        public string available_after_mission;
        public bool autorun;
        public int priority;
        public List<string> reward_ids;

        public List<VIPEventRewardRef> rewards = new List<VIPEventRewardRef>();

        #region overriding stuff
        /// <summary>
        /// Each key string spells its field name; a new overridable field needs a getter with a
        /// matching key.
        /// </summary>
        public string Get_lid()
        {
            return GetOverrideOrDefault("lid",lid);
        }
        public DateTime Get_begin_date_utc()
        {
            return GetOverrideOrDefault("begin_date_utc",begin_date_utc);
        }
        public int Get_duration_hours()
        {
            return GetOverrideOrDefault("duration_hours",duration_hours);
        }
        public string Get_available_after_mission()
        {
            return GetOverrideOrDefault("available_after_mission",available_after_mission);
        }
        public bool Get_autorun()
        {
            return GetOverrideOrDefault("autorun",autorun);
        }
        public int Get_priority()
        {
            return GetOverrideOrDefault("priority",priority);
        }
        public void Refresh()
        {
            
        }
        #endregion

        public override void CacheReference(IReference iReference)
        {
            base.CacheReference(iReference);

            // Lookups keep reward_ids order, then OrderBy sorts ascending by hc and is stable, so
            // ties keep that order; a null reward_ids throws.
            rewards = 
                (from reward in reward_ids select iReference.Get<VIPEventRewardRef>(reward))
                .OrderBy(v=>v.hc)
                .ToList();
            
        }
    }
}
