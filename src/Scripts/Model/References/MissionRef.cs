/*
 * Holds one mission's settings. Refresh resolves the string ids into linked records: wave sets,
 * the one-time offers for this mission, mission type, location, chapter, optional mission set and
 * damage curve. CacheReference only stores the reference, so Refresh must follow it before the
 * linked fields are read. Missions in the same set sort by mission_number, and all others sort by
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenmetor.ContractKiller3.Model
{
    public class MissionRef : TreeNodeRef, IOverridableRef
    {
        /// <summary>
        /// Fallback entry that boss_minds returns when boss_mind_ids is null or yields no ids.
        /// </summary>
        private const string DEFAULT_BOSS_MIND = "boss_assault_lvl5";

        public List<RoomWaveSet> room_wave_sets = new List<RoomWaveSet>();

        public MissionsSetRef missions_set_ref;
        public StoreItemRef weapon_trial_item;
        public CurveRef player_received_damage_curve_ref;
        public int enemies_level_min;
        public int enemies_level_max;
        public string group_id;
        public string location_id;
        public string missions_set_id;
        public string convertedList;
        public string lid_name;
        public int order_number;
        public int reset_timer;
        public int ai_level;
        public int sentry_gun_level;
        public string lid_description_full;
        public string chapter_id;
        public string difficulty;
        public ObjectiveType objective;
        public string objective_parameter;
        public string objective_parameter2;
        public int time;
        public int secondary_time;
        public string reward_id_win;
        public string reward_id_lose;
        public string icon_prefab_path_briefing;
        public string icon_prefab_path_result;
        public string boss_mind_ids;
        public string lid_boss_name;
        public string player_received_damage_curve_id;
        public string resets_missions;
        public string obsolete_missions;
        /// <summary>
        /// Refresh fills this from the comma list in obsolete_missions, and it stays empty while
        /// that string is null or empty.
        /// </summary>
        public HashSet<string> obsolete_missions_list = new HashSet<string>();

        public MissionType mission_type;
        public bool hidden;
        public bool tutorial;
        public bool block_cva;
        public int intel;
        public int intel_required;
        public WeaponType weapon_required;
        public int weapon_power_required;
        public bool rate_me_trigger;

        public MissionTypeRef mission_type_ref = new MissionTypeRef();

        public ChapterRef chapter_ref = new ChapterRef();
        public LocationRef location_ref = new LocationRef();

        public int mission_number;
        public int mission_level;
        public int mission_progress;

        public List<OneTimeOfferRef> one_time_offer_refs = new List<OneTimeOfferRef>();

        public override void CacheReference(IReference iReference)
        {
            base.CacheReference(iReference);
        }

        public virtual void Refresh()
        {
            // The wave sets are re-read on each call, so changes to convertedList take effect on
            // the next Refresh.
            room_wave_sets = RefUtils.ReadAll<RoomWaveSet>(this.convertedList);

            // The list is cleared first so repeated Refresh calls do not duplicate offers. The
            // match uses each offer's override-aware mission id.
            one_time_offer_refs.Clear();
            var allOTOs = this.reference.GetAll<OneTimeOfferRef>();
            foreach (var oto in allOTOs)
            {
                if ( oto.Get_mission_id() == this.id )
                    one_time_offer_refs.Add( oto );
            }

            // The lookup key is the enum name, so MissionType.trial looks up the MissionTypeRef
            // with id "trial".
            mission_type_ref = reference.Get<MissionTypeRef>( mission_type.ToString() );

            if ( mission_type == MissionType.trial )
            {
                //trial - mission only allow one item
                PlayerWeaponRef weaponRef = null;
                // Only index 0 sets weapon_trial_item, so with several offers the first in GetAll
                // order wins. An empty offer list leaves the previous value.
                for ( int i = 0; i < one_time_offer_refs.Count; ++i )
                {
                    StoreItemRef storeItemRef = this.reference.Get<StoreItemRef>( one_time_offer_refs[i].Get_store_item_id() );
                    PlayerWeaponRef currentWeaponRef = this.reference.Find<PlayerWeaponRef>( storeItemRef.Get_item_id() );

                    if ( i == 0 )
                    {
                        this.weapon_trial_item = storeItemRef;
                        weaponRef = currentWeaponRef;
                    }
                }
            }

            location_ref = reference.Get<LocationRef>(location_id);
            chapter_ref = reference.Get<ChapterRef>(chapter_id);

            // missions_set_ref is looked up only when an id is given, and otherwise keeps its
            // prior value.
            if (!string.IsNullOrEmpty(missions_set_id))
            {
                missions_set_ref = reference.Get<MissionsSetRef>(missions_set_id);
            }

            // Split keeps spaces, so "m1, m2" stores "m1" and " m2".
            if (obsolete_missions != null && obsolete_missions.Length > 0)
            {
                obsolete_missions_list = new HashSet<string>(obsolete_missions.Split(','));
            }

            if ( !string.IsNullOrEmpty( player_received_damage_curve_id ) )
            {
                player_received_damage_curve_ref = reference.Get<CurveRef>( player_received_damage_curve_id );
            }
        }

        public string GetMissionTypeCode()
        {
            // For example, a trial mission requiring WeaponType.Assault returns "trial_LR", while
            // a boss mission returns just "boss" whatever weapon it needs.
            if (mission_type != MissionType.boss && weapon_required == WeaponType.Assault)
            {
                return mission_type + "_LR";
            }
            return mission_type.ToString();
        }

        public override int CompareTo(object another)
        {
            var anotherMission = another as MissionRef;
            if (anotherMission == null)
                return 0;
            // Missions sharing a non-empty missions_set_id order by mission_number, so numbers 2
            // and 5 give -1. Every other pair, including missions with no set, orders by id.
            if (!string.IsNullOrEmpty(this.missions_set_id) && this.missions_set_id == anotherMission.missions_set_id)
            {
                return this.mission_number.CompareTo(anotherMission.mission_number);
            }
            return base.CompareTo(another);
        }

        public string[] boss_minds
        {
            get
            {
                // For example, null gives [DEFAULT_BOSS_MIND], " a ,b" gives ["a","b"], and ",,"
                // gives the default. A whitespace-only string passes the filter and yields one
                // empty id.
                if (boss_mind_ids == null)
                    return new string[] { DEFAULT_BOSS_MIND };
                string[] ids = boss_mind_ids.Split(',').Where(s => s.Length > 0).ToArray();

                for (int i = 0; i < ids.Length; i++)
                {
                    ids[i] = ids[i].Trim(); //removes green-red MCF highlighting
                }

                if (ids.Length == 0)
                    return new string[] { DEFAULT_BOSS_MIND };
                return ids;
            }
        }

        public string boss_head;
        public string boss_body;
        public string boss_legs;
    }
}
