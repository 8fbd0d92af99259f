/*
 * Seek-only step for Cheat_BeforePVP that does nothing on start or finish and reports complete as
 * soon as it has started.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Cheat_BeforePVP : TutorialStep, ITutorialStepSeekOnly
    {
        public TutorialStep_Cheat_BeforePVP() : base(Game.Server.TutorialData.Step.Cheat_BeforePVP) {}

        protected override void OnStart()
        {
        }

        protected override void OnFinish()
        {
        }

        protected override bool IsComplete()
        {
            return true;
        }
    }
}
