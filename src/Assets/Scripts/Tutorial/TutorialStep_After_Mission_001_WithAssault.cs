/*
 * Campaign-screen step for After_Mission_001_WithAssault that disables the top board back button
 * after the base screen-start handling.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_001_WithAssault : TutorialStep_CampaignScreen
    {
        public TutorialStep_After_Mission_001_WithAssault() : 
            base(Game.Server.TutorialData.Step.After_Mission_001_WithAssault) {}

        protected override void OnScreenStarted()
        {
            base.OnScreenStarted();
            ScreensManager.Instance.TopBoard.SetBackButtonEnabled(false);
        }
    }
}
