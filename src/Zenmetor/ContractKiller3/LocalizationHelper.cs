/*
 * Maps each listed objective kind to display text for five moments of a mission: the pause screen,
 * the result screen, the start message and two briefing lines. Each extension method is a switch
 * that picks a fixed localization id and passes it to Strings.GetString. The ids follow the
 * pattern LID_OBJECTIVE_<PHASE>_<OBJECTIVE>. The five methods share no state and can be called in
 * any order. A value no case matches falls through to the literal "LOCALIZATION ERROR", which is
 * returned without any lookup.
 */
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    /// <summary>
    /// Static holder for extension methods, so callers write
    /// objective.ToLocalizedStringStartMessage() directly on an ObjectiveType value.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Pause-screen text for the objective. For example, PlantBomb selects
        /// LID_OBJECTIVE_PAUSE_PLANT_BOMB and returns whatever Strings.GetString yields for that
        /// id.
        /// </summary>
        public static string ToLocalizedStringPauseMessage(this Zenmetor.ContractKiller3.Model.ObjectiveType objective)
        {
            // Each case returns at once, so no breaks are needed and no case falls into another.
            // Supporting a new ObjectiveType member means adding a case here and in the four
            // sibling methods, and adding the matching ids to the string tables.
            switch (objective)
            {
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossOnly:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_BOSS_ONLY");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillMinionsThenBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_MINIONS_THEN_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossThenMinions:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_BOSS_THEN_MINIONS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossWithHeadshot:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_BOSS_WITH_HEADSHOT");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillAll:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_KILL_ALL");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.PlantBomb:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_PLANT_BOMB");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.DestroyObject:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_PAUSE_DESTROY_OBJECT");
            }
            // Reached only for a value that no case handles, such as an integer cast to
            // ObjectiveType. The marker is shown raw rather than localized, which makes a missing
            // mapping visible on screen.
            return "LOCALIZATION ERROR";
        }

        /// <summary>
        /// Result-screen text, with the same mapping as the pause method but RESULT in place of
        /// PAUSE. For example, KillBossOnly gives LID_OBJECTIVE_RESULT_KILL_BOSS_ONLY.
        /// </summary>
        public static string ToLocalizedStringResultMessage(this Zenmetor.ContractKiller3.Model.ObjectiveType objective)
        {
            switch (objective)
            {
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossOnly:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_BOSS_ONLY");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillMinionsThenBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_MINIONS_THEN_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossThenMinions:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_BOSS_THEN_MINIONS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossWithHeadshot:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_BOSS_WITH_HEADSHOT");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillAll:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_KILL_ALL");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.PlantBomb:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_PLANT_BOMB");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.DestroyObject:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_RESULT_DESTROY_OBJECT");
            }
            // Same raw fallback as the pause text, for objective values not listed above.
            return "LOCALIZATION ERROR";
        }

        /// <summary>
        /// Text shown when the mission starts. For example, KillMinionsThenBoss selects
        /// LID_OBJECTIVE_START_KILL_MINIONS_THEN_BOSS.
        /// </summary>
        public static string ToLocalizedStringStartMessage(this Zenmetor.ContractKiller3.Model.ObjectiveType objective)
        {
            switch (objective)
            {
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossOnly:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_BOSS_ONLY");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillMinionsThenBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_MINIONS_THEN_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossThenMinions:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_BOSS_THEN_MINIONS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossWithHeadshot:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_BOSS_WITH_HEADSHOT");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillAll:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_KILL_ALL");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.PlantBomb:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_PLANT_BOMB");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.DestroyObject:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_START_DESTROY_OBJECT");
            }
            return "LOCALIZATION ERROR";
        }

        /// <summary>
        /// First briefing line. The 1 in the id separates it from the second line fetched by
        /// ToLocalizedStringBriefing2. For example, DestroyObject gives
        /// LID_OBJECTIVE_BRIEFING_1_DESTROY_OBJECT.
        /// </summary>
        public static string ToLocalizedStringBriefing1(this Zenmetor.ContractKiller3.Model.ObjectiveType objective)
        {
            switch (objective)
            {
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossOnly:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_BOSS_ONLY");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillMinionsThenBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_MINIONS_THEN_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossThenMinions:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_BOSS_THEN_MINIONS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossWithHeadshot:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_BOSS_WITH_HEADSHOT");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillAll:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_KILL_ALL");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.PlantBomb:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_PLANT_BOMB");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.DestroyObject:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_1_DESTROY_OBJECT");
            }
            return "LOCALIZATION ERROR";
        }

        /// <summary>
        /// Second briefing line. For example, KillAll gives LID_OBJECTIVE_BRIEFING_2_KILL_ALL. Keep
        /// this case list in step with ToLocalizedStringBriefing1 so that both lines exist for the
        /// same objectives.
        /// </summary>
        public static string ToLocalizedStringBriefing2(this Zenmetor.ContractKiller3.Model.ObjectiveType objective)
        {
            switch (objective)
            {
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossOnly:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_BOSS_ONLY");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillMinionsThenBoss:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_MINIONS_THEN_BOSS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossThenMinions:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_BOSS_THEN_MINIONS");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillBossWithHeadshot:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_BOSS_WITH_HEADSHOT");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.KillAll:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_KILL_ALL");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.PlantBomb:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_PLANT_BOMB");
            case Zenmetor.ContractKiller3.Model.ObjectiveType.DestroyObject:
                return Zenmetor.Localization.Strings.GetString("LID_OBJECTIVE_BRIEFING_2_DESTROY_OBJECT");
            }
            // An unmatched objective yields the same marker for both briefing lines.
            return "LOCALIZATION ERROR";
        }
    }
}
