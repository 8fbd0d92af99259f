/*
 * Landing-screen step for the Base stage that refreshes the bottom board locks after the base
 * screen-start handling.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Base_Map : TutorialStep_LandingScreen
    {
        public TutorialStep_Base_Map() : base(Game.Server.TutorialData.Step.Base) {}

        protected override void OnScreenStarted()
        {
            base.OnScreenStarted();
            ScreensManager.Instance.BottomBoard.UpdateLocks();
        }
    }
}
