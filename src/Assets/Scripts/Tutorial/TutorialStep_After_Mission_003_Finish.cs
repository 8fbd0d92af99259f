/*
 * Map-completion wait step that reports the TUI3_PLAY analytics event before running the base
 * finish.
 */
namespace Zenmetor.ContractKiller3
{
	public class TutorialStep_After_Mission_003_Finish : TutorialStep_WaitForMapComplete
	{
		public TutorialStep_After_Mission_003_Finish() :
			base(false) {}

        protected override void OnFinish()
        {
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.TUI3_PLAY);
            base.OnFinish();
        }
	}
}
