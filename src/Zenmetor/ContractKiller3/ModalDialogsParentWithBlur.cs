/*
 * Extends the dialog stack so that after every push or pop it updates the backdrop. The shadow is
 * active while any dialog is open, and a blur message is sent based on the top dialog's BGType.
 */
using zenmetor.Metrics;
using zenmetor.UI;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    /// <summary>
    /// Derived from the original parent, so that it can handle Blur/Shadow for different types of dialogs.
    /// Should be used for External assets to enshure consistency.
    /// </summary>
    public class ModalDialogsParentWithBlur : ModalDialogsParent
    {
        /// <summary>
        /// Backdrop used for dialogs created with BackgroundType.Default. Only the value Blur
        /// changes the result.
        /// </summary>
        public ModalDialog.BackgroundType DefaultBG;

        protected override void Push(ModalDialog dialog)
        {
            base.Push(dialog);
            UpdateBG();
        }

        protected override void Pop(ModalDialog dialog)
        {
            base.Pop(dialog);
            UpdateBG();
        }

        private void UpdateBG()
        {
            bool defaultIsBlur = DefaultBG == ModalDialog.BackgroundType.Blur;
            bool isBlured = false;

            // Blur is considered only when a dialog is open and the quality setting does not mark
            // post effects as Avoid; otherwise NO_BLUR is sent. For example, a top dialog of type
            // Default with DefaultBG set to Blur gives FULL_BLUR, while a top dialog of type
            // Shadow gives NO_BLUR.
            if (AreAny && Env.qualitySettings.Quality.currentQuality.postFX != PostFxAvailability.Avoid)
            {
                switch (_activeDialog.BGType)
                {
                    case ModalDialog.BackgroundType.Default:
                        isBlured = defaultIsBlur;
                        break;

                    case ModalDialog.BackgroundType.Shadow:
                        isBlured = false;
                        break;

                    case ModalDialog.BackgroundType.Blur:
                        isBlured = true;
                        break;
                }
            }

            // The shadow is active exactly when the stack is non-empty.
            Shadow.SetActive(AreAny);
            GameMessenger.Get<MessageToggleBlur>().Send(isBlured ? BlurLevel.FULL_BLUR : BlurLevel.NO_BLUR);
        }
    }
}
