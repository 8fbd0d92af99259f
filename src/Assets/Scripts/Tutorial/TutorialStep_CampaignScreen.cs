/*
 * Campaign-screen step that completes only when the base screen check passes and the
 * PVECampaignScreen has finished reorganizing. OnUpdate polls the current screen each frame until
 * it is a campaign screen whose IsReorganizing is false. It then calls OnScreenFullyInitialized
 * once.
 */
using UnityEngine;

using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_CampaignScreen : TutorialStep_BaseScreen<PVECampaignScreen>
    {
        public TutorialStep_CampaignScreen(TutorialData.Step tutorialStep) : 
            base(tutorialStep) {}

        private bool _screenFullyInitialized;

        protected override void OnPrepare()
        {
            base.OnPrepare();
            _screenFullyInitialized = false;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if(!_screenFullyInitialized && ScreensManager.Instance != null)
            {
                var screen = ScreensManager.Instance.GetCurrentScreen() as PVECampaignScreen;
                
                // Initialization is done in Update, so need to check for completion
                if(screen != null && !screen.IsReorganizing)
                {
                    OnScreenFullyInitialized();
                    // Set after the hook so the hook runs only once.
                    _screenFullyInitialized = true;
                }
            }
        }

        /// <summary>
        /// Both conditions must hold. For example, a campaign screen that is open but still
        /// reorganizing leaves the step incomplete.
        /// </summary>
        protected override bool IsComplete()
        {
            return base.IsComplete() && _screenFullyInitialized;
        }

        protected virtual void OnScreenFullyInitialized()
        {
            
        }
    }
}
