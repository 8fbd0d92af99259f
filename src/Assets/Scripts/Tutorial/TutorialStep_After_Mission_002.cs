/*
 * Campaign-screen step registered as After_Mission_002, adding nothing to
 * TutorialStep_CampaignScreen.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_After_Mission_002 : TutorialStep_CampaignScreen 
    {
        public TutorialStep_After_Mission_002() : 
            base(Game.Server.TutorialData.Step.After_Mission_002) {}
    }
}
