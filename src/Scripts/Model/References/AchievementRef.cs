/*
 * Describes an achievement by its type and an optional parameter, and maps each achievement type
 * to the kind of progress value it tracks.
 */
using System;

namespace Zenmetor.ContractKiller3.Model
{
    public class AchievementRef : EntityRef, ILocRef
    {
        public enum Prop
        {
            None,
            Countable,
            Integer,
            String
        }

        public enum Type
        {
            GainLevel = 1,
            CompleteTutorial = 2,
            KillBoss = 3,
            KillWithHeadshot = 4,
            CompleteContract = 5,
            CompleteChallenge = 6,
            WinPVP = 7,
        }
        public Type type;
        public string parameter; // may be empty or may have recognizable boss name

        /// <summary>
        /// The five counting types map to Countable, GainLevel maps to Integer and KillBoss maps to
        /// String. Any value outside the enum, such as a cast 0, yields None.
        /// </summary>
        public static Prop GetAchievementPropByType(Type type)
        {
            switch(type)
            {
                case Type.CompleteTutorial:
                case Type.KillWithHeadshot:
                case Type.CompleteContract:
                case Type.CompleteChallenge:
                case Type.WinPVP:
                    return Prop.Countable;
                case Type.GainLevel:
                    return Prop.Integer;
                case Type.KillBoss:
                    return Prop.String;
                default:
                    return Prop.None;
            }
        }

        public string lid { get; set; }
    }
}
