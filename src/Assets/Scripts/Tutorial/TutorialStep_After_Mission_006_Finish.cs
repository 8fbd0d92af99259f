/*
 * Map-completion wait step that, on start, passes the current screen's GameObject to
 * TutorialColliders.Disable and keeps the returned state. It then refreshes the bottom board locks
 * and focuses the Fight button. On finish it removes the focus and restores the stored state
 * before the base finish.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_006_Finish : TutorialStep_WaitForMapComplete
    {
        private object _storedCollidersState;

        public TutorialStep_After_Mission_006_Finish() : base(false) {}

        protected override void OnStart ()
        {
            base.OnStart ();
            _storedCollidersState = TutorialColliders.Disable(ScreensManager.Instance.GetCurrentScreen().gameObject);

            ScreensManager.Instance.BottomBoard.UpdateLocks();
            TutorialBottomBoard.SetButtonFocus(TutorialBottomBoard.Button.Fight, true);
        }

        protected override void OnFinish ()
        {
            TutorialBottomBoard.SetButtonFocus(TutorialBottomBoard.Button.Fight, false);
            // Restore receives the object that Disable returned in OnStart, so OnStart must have
            // run first.
            TutorialColliders.Restore(_storedCollidersState);
            base.OnFinish ();
        }

        /// <summary>
        /// On the campaign screen, the arrow also points at the centre of the Fight button after
        /// the base handling.
        /// </summary>
        protected override void UpdateScreen(BaseScreen screen)
        {
            base.UpdateScreen(screen);

            if (screen is PVECampaignScreen)
            {
                hud.Arrow.PointAtCenter(TutorialBottomBoard.GetButtonWidget(TutorialBottomBoard.Button.Fight));
            }
        }
    }
}
