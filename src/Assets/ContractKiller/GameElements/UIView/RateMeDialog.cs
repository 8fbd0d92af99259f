/*
 * Rate prompt loaded from a prefab. Rating and declining both report to
 * Env.play.OnRatedOrDeniedButtonPressed and then destroy the dialog. Remind-later only destroys
 * it, so Env.play is not told.
 */
using UnityEngine;
using GT = Zenmetor.ContractKiller3.GTexts.Ids;
using Zenmetor.ContractKiller3.Messaging;
using Zenmetor.SimpleJSONLib;
using Zenmetor.SharedUtilsLib.TimeUtilsLib;
using Zenmetor.SharedUtilsLib.CollectionsUtilsLib;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Game.Server.Model;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.TimedEvent;
using Zenmetor.ContractKiller3.Notification;

namespace Zenmetor.ContractKiller3
{
	public class RateMeDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Menu/Prefabs/RateMeDialog";


        public static RateMeDialog Create()
        {
            var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as RateMeDialog;
            dialog.Init();
            return dialog;
        }


        public void OnRateTapped()
        {
            // Rating is handled exactly like declining here.
            OnRatedOrDenied();
        }

        public void OnRemindTapped()
        {
            Destroy();
        }

        public void OnDontRemindTapped()
        {
            OnRatedOrDenied();
        }

        private void OnRatedOrDenied()
        {
            Env.play.OnRatedOrDeniedButtonPressed();
            Destroy();
        }
    }
}
