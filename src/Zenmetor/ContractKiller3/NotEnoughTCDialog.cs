/*
 * Modal dialog offering a jump to the PVP landing screen. It picks one of three prefabs depending
 * on the tutorial state and on whether it was opened while finding an opponent.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class NotEnoughTCDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/NotEnoughTCDialog";
        private const string RESOURCE_PATH_AFTER_FIND = "GUI/Common/Prefabs/NotEnoughTCDialogAfterFind";
        private const string RESOURCE_PATH_IN_TUTORIAL = "GUI/Common/Prefabs/NotEnoughTCDialogInTutorial";

        public static NotEnoughTCDialog Create(bool findingOpponent)
        {
            NotEnoughTCDialog dialog = ModalDialog.CreateFrom(GetResourcePath(findingOpponent)) as NotEnoughTCDialog;

            dialog.Init();

            return dialog;
        }

        public void OnGoToPVPPressed()
        {
            Destroy();
            // The dialog is removed before the screen switch.
            Utils.FindObjectOfType<ScreensManager>().SwitchTo<PVPLandingScreen>();
        }

        private static string GetResourcePath(bool findingOpponent)
        {
            // The tutorial check wins: while BlockThirdCurrency is set, the tutorial prefab is
            // used even when findingOpponent is true.
            if (TutorialProps.BlockThirdCurrency)
                return RESOURCE_PATH_IN_TUTORIAL;
            else if (findingOpponent)
                return RESOURCE_PATH_AFTER_FIND;
            else
                return RESOURCE_PATH;
        }
    }
}
