/*
 * Forward-cover step with the LID_TM_M05_COVER_02 message. Before the base start it hides the HUD
 * and sends a Fire input of false. On finish it reports T2_MOVE_FORWARD and hides the message.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_ChangeCoverForward02 : TutorialStep_ChangeCover
    {
        public TutorialStep_ChangeCoverForward02() :
            base(TutorialElements.ItemType.ChangeCoverForward, UIWidget.Pivot.BottomRight,
                "LID_TM_M05_COVER_02")
        {
        }

        protected override void OnStart ()
        {
            // HideAll runs first so that the base start's ShowAndUnlock of the forward button is
            // not undone.
            HideAll();
            GameMessenger.Get<MessageInput>().Send(MessageInput.Type.Fire, false);
            base.OnStart ();
        }

        protected override void OnFinish ()
        {
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.T2_MOVE_FORWARD);
            hud.Message.Hide();
            base.OnFinish ();
        }
    }
}
