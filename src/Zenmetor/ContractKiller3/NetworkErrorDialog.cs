/*
 * Shows a network error with a title, a message and a button set chosen by ErrorDialogType, and
 * runs the caller's action when the matching button is tapped. Create binds the action to one
 * button callback, activates the buttons for the type, sets both texts, registers the dialog and
 * hides the loading screen. Retry, restart and close taps run their callback, then OnDestroy, then
 * remove the dialog. An update tap only runs its callback.
 */
using Zenmetor.Localization;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class NetworkErrorDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/NetworkErrorDialog";

        public LabelLocalization Title;
        public LabelLocalization Message;

        public GameObject RetryButton;
        public GameObject RestartButton;
        public GameObject UpdateButton;
        public GameObject OkButton;
        public GameObject CloseButton;
        public GameObject DetailsButton;

        [HideInInspector]
        public System.Action OnRetry;

        [HideInInspector]
        public System.Action OnRestart;

        [HideInInspector]
        public System.Action OnClose;

        [HideInInspector]
        public System.Action OnUpdate;

        /// <summary>
        /// Runs after the button callback in the retry, restart and close handlers, but not in the
        /// update handler.
        /// </summary>
        [HideInInspector]
        public System.Action OnDestroy;

        private string _details;

        public static NetworkErrorDialog Create(
            string title,
            string message,
            ErrorDialogType type,
            System.Action action
        )
        {
            // Logs the title at error level for every dialog created.
            GlucnDebug.LogError("[NetworkErrorDialog Create][title]" + title);
             NetworkErrorDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as NetworkErrorDialog;
                        
            // This switch only activates buttons; it never deactivates any. Example: RetryOrClose
            // stores the action in OnRetry only, so tapping close runs OnDestroy but no action.
            switch (type)
            {
            case ErrorDialogType.RetryOrClose:
                dialog.OnRetry = action;
                dialog.RetryButton.SetActive(true);
                dialog.CloseButton.SetActive(true);
                break;

            case ErrorDialogType.Retry:
                dialog.OnRetry = action;
                dialog.RetryButton.SetActive(true);
                break;

            case ErrorDialogType.Restart:
                dialog.OnRestart = action;
                dialog.RestartButton.SetActive(true);
                break;

            case ErrorDialogType.Update:
                dialog.OnUpdate = action;
                dialog.UpdateButton.SetActive(true);
                break;

            case ErrorDialogType.Close:
                dialog.OnClose = action;
                // The Close type stores the action in OnClose but activates OkButton rather than
                // CloseButton.
                dialog.OkButton.SetActive(true);
                break;

            // NoButtons leaves the action unused and activates no button.
            case ErrorDialogType.NoButtons:
                break;

            case ErrorDialogType.RestartOrClose:
                dialog.OnRestart = action;
                dialog.RestartButton.SetActive(true);
                dialog.CloseButton.SetActive(true);
                break;
            }

            // The caller passes final display text, which is assigned as non-localized text.
            dialog.Title.nonLocalizedText = title;
            dialog.Message.nonLocalizedText = message;

            dialog.Init();

            // Hides the loading screen at once so it does not cover the error.
            LoadingScreen.HideImmediately();

            dialog.DetailsButton.SetActive(false);

            return dialog;
        }

        public static NetworkErrorDialog Create(
            string title,
            string message,
            ErrorDialogType type,
            System.Action action,
            string details
        )
        {
            return Create(title, message, type, action);
        }

        public void OnRetryTapped()
        {
            if (OnRetry != null)
            {
                OnRetry();
            }
            if (OnDestroy != null)
            {
                OnDestroy();
            }
            Destroy();
        }

        public void OnRestartTapped()
        {
            if (OnRestart != null)
            {
                OnRestart();
            }
            if (OnDestroy != null)
            {
                OnDestroy();
            }
            Destroy();
        }

        public void OnCloseTapped()
        {
            // Hides any modal wait indicator shown through DialogWait before the callbacks run.
            DialogWait.HideModal();

            if (OnClose != null)
            {
                OnClose();
            }
            if (OnDestroy != null)
            {
                OnDestroy();
            }

            Destroy();
        }

        public void OnUpdateTapped()
        {
            // Unlike the other handlers, this one neither calls OnDestroy nor removes the dialog,
            // so the dialog stays on screen after the update action.
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }

        public void OnDetailsTapped()
        {
           ScrollableDialog.Create(
                Zenmetor.Localization.Strings.GetString("ERROR DETAILS"),
                _details,
                null
            );
        }
    }
}
