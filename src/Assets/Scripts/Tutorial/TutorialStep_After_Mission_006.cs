/*
 * Campaign-screen step for After_Mission_006 whose screen-start hook only refreshes the bottom
 * board locks, in place of the empty base hook.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_006 : TutorialStep_CampaignScreen
    {
        public TutorialStep_After_Mission_006() :
            base(Game.Server.TutorialData.Step.After_Mission_006) {}

        protected override void OnScreenStarted()
        {
            ScreensManager.Instance.BottomBoard.UpdateLocks();
        }
    }
}
