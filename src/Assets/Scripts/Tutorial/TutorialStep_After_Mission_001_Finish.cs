/*
 * Map-completion wait step that disables the top board back button on start and reports TUI1_PLAY
 * before running the base finish. For each screen it updates, after the base handling, it focuses
 * the Campaign button on the landing screen or points the arrow at the Fight button on the
 * campaign screen.
 */
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_001_Finish : TutorialStep_WaitForMapComplete
    {
        public TutorialStep_After_Mission_001_Finish() : base(false) {}

        protected override void OnStart ()
        {
            base.OnStart ();
            ScreensManager.Instance.TopBoard.SetBackButtonEnabled(false);
        }

        protected override void OnFinish ()
        {
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.TUI1_PLAY);
            base.OnFinish ();
        }

        protected override void UpdateScreen(BaseScreen screen)
        {
            base.UpdateScreen(screen);

            if (screen is LandingScreen)
            {
                TutorialBottomBoard.SetButtonFocus(TutorialBottomBoard.Button.Campaign, true);
            }

            if (screen is PVECampaignScreen)
            {
                hud.Arrow.PointAtCenter(TutorialBottomBoard.GetButtonWidget(TutorialBottomBoard.Button.Fight));
            }
        }
    }
}
