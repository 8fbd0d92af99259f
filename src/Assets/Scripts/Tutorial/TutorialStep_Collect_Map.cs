/*
 * Landing-screen step for the Collect stage with no behaviour of its own.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Collect_Map : TutorialStep_LandingScreen
    {
        public TutorialStep_Collect_Map() : base(Game.Server.TutorialData.Step.Collect) {}
    }
}
