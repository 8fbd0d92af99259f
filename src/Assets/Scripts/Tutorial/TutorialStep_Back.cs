/*
 * Step that completes when the top board back button is pressed. OnStart stores the
 * TutorialColliders state, shows the optional message, enables the back button, routes its action
 * to OnBackButtonPressed and points the arrow at it. OnFinish clears the back action and restores
 * the stored collider state.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Back : TutorialStep
    {
        private readonly string _message;
        private bool _backButtonPressed;
        private object _storedCollidersState;

        public TutorialStep_Back(string message)
        {
            _message = message;
        }

        protected override void OnStart()
        {
            _storedCollidersState = TutorialColliders.Disable();
            if(_message != null)
                hud.Message.ShowLocalized(_message);

            // The flag is reset before the button is wired up, so only a press during this run
            // completes the step.
            _backButtonPressed = false;
            SetupBackButton();
        }

        protected override void OnFinish()
        {
            ScreensManager.Instance.TopBoard.SetBackAction(null);
            TutorialColliders.Restore(_storedCollidersState);
        }

        protected override bool IsComplete()
        {
            return _backButtonPressed;
        }

        /// <summary>
        /// Hides the arrow and message at once instead of waiting for the step to finish.
        /// </summary>
        private void OnBackButtonPressed()
        {
            hud.Arrow.Hide();
            hud.Message.Hide();

            _backButtonPressed = true;
        }

        private void SetupBackButton()
        {
            ScreensManager.Instance.TopBoard.BackButton.collider.enabled = true; // This is not enabled by default
            ScreensManager.Instance.TopBoard.SetBackButtonEnabled(true);
            ScreensManager.Instance.TopBoard.SetBackAction(OnBackButtonPressed);
            
            hud.Arrow.PointAt(ScreensManager.Instance.TopBoard.BackButton.GetComponent<UIWidget>(), UIWidget.Pivot.BottomRight);
        }
    }
}
