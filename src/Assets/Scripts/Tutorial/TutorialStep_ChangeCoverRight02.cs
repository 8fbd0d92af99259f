/*
 * Right-cover step with the LID_TM_M05_COVER_01 message that hides the HUD before the base start
 * and reports T2_CHANGE_COVER on finish.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_ChangeCoverRight02 : TutorialStep_ChangeCover
    {
        public TutorialStep_ChangeCoverRight02() :
            base(TutorialElements.ItemType.ChangeCoverRight, UIWidget.Pivot.BottomLeft,
                "LID_TM_M05_COVER_01")
        {
        }

        protected override void OnStart ()
        {
            // HideAll must precede the base start, which then shows and unlocks only the right
            // cover button.
            HideAll();
            base.OnStart ();
        }

        protected override void OnFinish ()
        {
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.T2_CHANGE_COVER);
            base.OnFinish ();
        }
    }
}
