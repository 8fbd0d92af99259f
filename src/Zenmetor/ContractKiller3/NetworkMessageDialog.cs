/*
 * Shows a fixed network message prefab as a modal dialog; Create builds it and registers it
 * through Init, with no callbacks or text to set.
 */
using Zenmetor.Localization;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class NetworkMessageDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/NetworkMessageDialog";

        public static NetworkMessageDialog Create()
        {
            NetworkMessageDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as NetworkMessageDialog;

            dialog.Init();

            return dialog;
        }
    }
}
