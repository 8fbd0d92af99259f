/*
 * Landing-screen step for BaseWithUpgrade that holds the TutorialColliders state from Prepare
 * until Finish. In the Menu scene it counts whatever screen is current as already opened.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Base_MapWithUpgrade : TutorialStep_LandingScreen 
    {
        private object _storedCollidersState;

        public TutorialStep_Base_MapWithUpgrade() : 
            base(Game.Server.TutorialData.Step.BaseWithUpgrade) {}

        protected override void OnPrepare()
        {
            base.OnPrepare();
            // The state is taken in Prepare rather than OnStart, and OnFinish restores it before
            // the base finish.
            _storedCollidersState = TutorialColliders.Disable();
        }

        protected override void OnFinish()
        {
            TutorialColliders.Restore(_storedCollidersState);
            base.OnFinish();
        }

        // Ignore if we're on PVECampaignsScreen, because that means we were back from a mission
        protected override bool IgnoreIfOnAnotherScreen { get { return true; } }
    }
}
