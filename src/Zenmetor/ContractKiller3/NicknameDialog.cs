/*
 * Lets the player enter a nickname, checks it locally and sends it to the server. The dialog
 * closes and runs the caller's callback only on an OK response. Start fills the input with the
 * current nickname. OnNameEntered validates the name, shows a blocking wait and pauses the netflow
 * auto-resolver while the request runs. CheckResponse maps the server codes to error dialogs.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Zenmetor.Localization;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
    public class NicknameDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Menu/Prefabs/NicknameDialog";

        public UIInput InputControl;

        private System.Action _onNicknameChanged;
        /// <summary>
        /// Set to true in Start and flipped by OnDefaultNameToggled. When it is false, submitting
        /// the unchanged current nickname does nothing.
        /// </summary>
        bool _leaveDefaultName;

        public static NicknameDialog Create(System.Action onNicknameChanged)
        {
            NicknameDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as NicknameDialog;

            dialog.Init();
            // The callback is assigned after Init; it is read only when the server accepts the
            // name.
            dialog._onNicknameChanged = onNicknameChanged;

            return dialog;
        }

        void Start()
        {
            _leaveDefaultName = true;
            InputControl.keyboardType = UIInput.KeyboardType.NamePhonePad;
            InputControl.value = Env.play.rules.gameState.nickname;
        }

        public void OnDefaultNameToggled()
        {
            _leaveDefaultName = !_leaveDefaultName;
        }

        public void OnNameEntered()
        {
            string nickname = InputControl.value;
            // Example: the current name is Agent7. With the toggle off, submitting Agent7 returns
            // without a request. With the toggle on, which is the starting state, Agent7 is still
            // validated and sent.
            if (nickname == Env.play.rules.gameState.nickname && _leaveDefaultName == false)
            {
                return;
            }

            string errorText = CheckNickname(nickname);
            if (errorText != null)
            {
                ShowError(errorText);
            }
            else
            {
                // The auto-resolver stays off and the wait dialog stays up until the response
                // arrives; the response callback undoes both.
                Env.netflow.DisableAutoResolver();
                DialogWait.ShowModal();
                Env.play.ChangeNickname(
                    nickname,
                    (Cmd_changeNickname.Response response) =>
                    {
                        DialogWait.HideModal();
                        // CheckResponse runs before the resolver is re-enabled, so on OK the
                        // dialog is destroyed before the resolver is re-enabled.
                        CheckResponse(response);
                        Env.netflow.EnableAutoResolver();
                    }
                );
            }
        }

        void SelectInput()
        {
            InputControl.isSelected = true;
        }

        void CheckResponse(Cmd_changeNickname.Response response)
        {
            // Codes other than the three listed leave the dialog open with no message.
            switch (response.result)
            {
                case Cmd_changeNickname.Response.Code.OK:
                    Complete();
                    break;
                case Cmd_changeNickname.Response.Code.INVALID_NICKNAME:
                    ShowError("LID_CN_INVALID_NICKNAME");
                    break;
                case Cmd_changeNickname.Response.Code.PLAYER_ALREADY_EXISTS:
                    ShowError("LID_CN_NAME_ALREADY_EXIST");
                    break;
            }
        }

        void Complete()
        {
            LangUtils.InvokeEvent(_onNicknameChanged);
            Destroy();
        }

        private void ShowError(string errorText)
        {
            // errorText is a localization id, whether it comes from CheckNickname or
            // CheckResponse. SelectInput is passed as the OK dialog's callback so the input can be
            // focused again.
            StandardDialog.CreateOK(Strings.GetString("LID_CN_ERROR_TITLE"), Strings.GetString(errorText), SelectInput);
        }

        /// <summary>
        /// Checks nickname and returns error (localization id) if something's wrong; otherwise, returns null
        /// </summary>
        static string CheckNickname(string nickname)
        {

            // Checks run in order and return the first failure: empty, then longer than
            // Config.MAX_NAME_LENGTH, then any character outside ASCII letters and digits.
            // Example: agent_7 passes both length checks but fails the pattern because of the
            // underscore.
            if (nickname.Length <= 0)
            {
                return "LID_NICKNAME_EMPTY";
            }
            if (nickname.Length > Config.MAX_NAME_LENGTH)
            {
                return "LID_NICKNAME_TOO_LONG";
            }
            if (Regex.IsMatch(nickname, @"^[A-Za-z0-9]+$") == false)
            {
                return "LID_NICKNAME_INCORRECT_CHARACTERS";
            }
            return null;
        }
    }
}
