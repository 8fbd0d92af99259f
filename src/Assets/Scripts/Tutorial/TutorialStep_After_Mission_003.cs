/*
 * Campaign-screen step registered as After_Mission_003, adding nothing to
 * TutorialStep_CampaignScreen.
 */
namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_003 : TutorialStep_CampaignScreen
    {
        public TutorialStep_After_Mission_003() : 
            base(Game.Server.TutorialData.Step.After_Mission_003) {}
    }
}
