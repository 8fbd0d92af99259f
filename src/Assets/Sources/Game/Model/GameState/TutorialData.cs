/*
 * Stores the tutorial step as its enum name and parses it back on every read. While offline, or
 * while GlucnUpdate.Instance.Update is true, the steps from Cheat_BeforePVP to Collect are
 * reported as Completed, which also changes the results of InProgress and PVPIsFree.
 */
using System;

namespace Zenmetor.ContractKiller3.Game.Server
{
    [Serializable]
    public class TutorialData
    {
        public string CurrentStep;

        public void SetCurrentStep(Step step)
        {
            CurrentStep = step.ToString();
        }

        public Step GetCurrentStep()
        {
            // Enum.Parse throws when CurrentStep is null or not a Step name; GameVersionUtils
            // treats that as an unfinished tutorial.
            Step stepEnum = (Step)Enum.Parse(typeof(Step), CurrentStep);

            if (!Env.Online || GlucnUpdate.Instance.Update)
            {
                if (stepEnum == Step.Cheat_BeforePVP ||
                    stepEnum == Step.PVP ||
                    stepEnum == Step.Base ||
                    stepEnum == Step.BaseWithUpgrade ||
                    stepEnum == Step.Collect)
                {
                    return Step.Completed;
                }
            }

            return stepEnum;
        }

        public bool InProgress()
        {
            // Every step except Completed counts as in progress, including Invalid and Complete.
            return GetCurrentStep() != Step.Completed;
        }

        public bool PVPIsFree()
        {
            // While offline or updating, the PVP step reads as Completed, so this returns false in
            // those cases.
            Step step = GetCurrentStep();
            switch (step)
            {
                case TutorialData.Step.PVP:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Steps are saved by name, so renaming a member breaks parsing of stored states, while
        /// reordering members does not.
        /// </summary>
        public enum Step
        {
            Invalid = 0,
            Interim,

            Start,
            Mission_001,
            After_Mission_001,
            After_Mission_001_WithAssault,
            Mission_002,
            After_Mission_002,
            Mission_003,
            After_Mission_003,
            After_Mission_003_WithUpgrade,
            Mission_004,
            Wait_For_Mission_005,
            Mission_005,
            Until_After_Mission_006,
            After_Mission_006,
            Mission_1001,
            WaitForSomeMissions,
            Cheat_BeforePVP,
            PVP,
            Base,
            BaseWithUpgrade,
            Collect,
            Cheat_All,
            Complete,
            Completed
        }
    }
}
