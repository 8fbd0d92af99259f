/*
 * A weighted loading hint tagged with mission type, distance type and objective. Its objective
 * string is parsed into an ObjectiveType when the reference is cached.
 */
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public class LoadingHintRef : EntityRef
    {
        public enum MissionType
        {
            Any, //default value
            PVE,
            PVP
        }

        public enum MissionDistanceType
        {
            Any, //default value
            Assault,
            Sniper
        }

        public string lid_hint;
        public float weight;
        public MissionType mission_type;
        public MissionDistanceType mission_distance_type;
        public string mission_objective;

        public ObjectiveType? mission_objective_parsed
        {
            get; 
            private set;
        }

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);
            // Null or empty gives null. Otherwise the name must match an ObjectiveType member
            // exactly, because Enum.Parse is case-sensitive here and throws on unknown names.
            mission_objective_parsed = string.IsNullOrEmpty(this.mission_objective) ? (ObjectiveType?)null : (ObjectiveType)Enum.Parse(typeof(ObjectiveType), this.mission_objective);
        } 
    }
}
