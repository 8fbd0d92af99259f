/*
 * Seek-only step for Cheat_All that loads the menu on start and reports complete as soon as it has
 * started.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Cheat_All : TutorialStep, ITutorialStepSeekOnly
    {
        public TutorialStep_Cheat_All() : base(Game.Server.TutorialData.Step.Cheat_All) {}

        protected override void OnStart()
        {
            LevelLoader.LoadMenu();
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
