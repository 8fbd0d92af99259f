/*
 * Campaign-screen step registered as After_Mission_003_WithUpgrade, with no behaviour beyond
 * TutorialStep_CampaignScreen.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_003_WithUpgrade : TutorialStep_CampaignScreen
    {
        public TutorialStep_After_Mission_003_WithUpgrade() : 
            base(Game.Server.TutorialData.Step.After_Mission_003_WithUpgrade) {}
    }
}
