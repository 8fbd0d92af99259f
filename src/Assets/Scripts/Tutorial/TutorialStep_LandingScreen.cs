using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
	// A tutorial step that is done once the landing (home) screen is open.
	public class TutorialStep_LandingScreen : TutorialStep_BaseScreen<LandingScreen>
	{
		public TutorialStep_LandingScreen(TutorialData.Step tutorialStep) :
			base(tutorialStep) {}
	}
}
