/*
 * Pause dialog content loaded from a prefab. It shows the mission objective with a typing
 * animation, settings selectors and a forfeit button, unless the tutorial hides that button. While
 * shown it pauses music and listens for mission time. Hiding resumes music and drops the
 * subscription. Resume, forfeit and time running out each hide the dialog and invoke the close
 * callback given to Create, and forfeit then sends an Exit input. Show sets Env.isPause to false
 * and resume sets it to true.
 */
using System;
using Zenmetor.Localization;
using UnityEngine;
using GT = Zenmetor.ContractKiller3.GTexts.Ids;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using Zenmetor.SoundManager;

namespace Zenmetor.ContractKiller3
{
    public class PauseDialog : ModalDialogContent, Message.ISubscriber, MessageMissionTimeRemaining.ISubscriber
    {
        private const string RESOURCE_PATH = "GUI/HUD/Prefabs/PauseDialog";


        public SettingsSelectors SettingsSelectors;
        public GameObject ButtonExit;
        public LabelLocalization ObjectiveLabel;

        private Action _onClose;

        public static PauseDialog Create(Action onClose, GameSettingsData settings)
        {
            // The prefab must carry a PauseDialog component, because the as cast otherwise yields
            // null.
            var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as PauseDialog;
            dialog._onClose = onClose;
            dialog.SettingsSelectors.Init(settings);
            dialog.ButtonExit.gameObject.SetActive(!TutorialProps.HideForfeitInPause);
            dialog.Init();
            return dialog;
        }

        public void OnForfeitClicked()
        {
            StandardDialog.CreateYesNo(Strings.GetString("LID_QUIT_CONFIRMATION_TITLE"),
                                       Strings.GetString("LID_QUIT_CONFIRMATION_MESSAGE"), 
                                       OnForfeitConfirmed,null);
        }

        public void OnForfeitConfirmed()
        {
            Hide();
            LangUtils.InvokeEvent(_onClose);
            // Exit is sent after the close callback, so the time scale is popped and
            // pause-finished is sent first.
            GameMessenger.Get<MessageInput>().Send(MessageInput.Type.Exit, true);
        }

        public void OnResumeClicked()
        {
            Env.isPause = true;

            Env.gameAnalytics.NAV__NAVIGATION(Analytics.Screen.gameplay.ToString());

            Close();
        }

        public void OnMissionTimeRemaining(int time)
        {
            // A negative remaining time closes the dialog through the same path as resume.
            if (time < 0)
            {
                Close();
            }
        }

        private void Close()
        {
            Hide();
            LangUtils.InvokeEvent(_onClose);
        }

        /// <summary>
        /// Returns the number with an explicit sign, where zero takes + when zeroSign is positive
        /// and - otherwise. For example, (0, 1) gives +0, (0, 0) gives -0, (5, 0) gives +5 and (-3,
        /// 0) gives -3.
        /// </summary>
        private static string NumberToString(int number, int zeroSign)
        {
            if (number < 0)
            {
                return number.ToString();
            }
            else if (number > 0)
            {
                return string.Concat("+", number.ToString());
            }
            else
            {
                return string.Concat(zeroSign > 0 ? "+" : "-", number.ToString());
            }
        }

        public override void Init()
        {
            base.Init();
            if (PrototypeGame.Mission.IsPVP)
            {
                ObjectiveLabel.nonLocalizedText = Strings.GetString("LID_OBJECTIVE_PVP");
            }
            else
            {
                var mission = PrototypeGame.Mission.Ref;
                // Objectives that name a target fill in one placeholder: a formatted price for
                // DestroyObject, the boss name for the kill-boss kinds, and the raw objective
                // parameter for PlantBomb.
                switch (PrototypeGame.Mission.Ref.objective)
                {
                    case ObjectiveType.DestroyObject:
                    string str = ObjectiveDestroyObject.GetSeparatedPrice(PrototypeGame.Mission.Ref.objective_parameter);
                    ObjectiveLabel.nonLocalizedText = String.Format(mission.objective.ToLocalizedStringPauseMessage(), str);
                    break;
                    case ObjectiveType.KillBoss:
                    case ObjectiveType.KillBossOnly:
                    case ObjectiveType.KillMinionsThenBoss:
                    case ObjectiveType.KillBossThenMinions:
                    case ObjectiveType.KillBossWithHeadshot:
                    ObjectiveLabel.nonLocalizedText = string.Format(mission.objective.ToLocalizedStringPauseMessage(), Strings.GetString(PrototypeGame.Mission.Ref.lid_boss_name));
                    break;
                    case ObjectiveType.PlantBomb:
                    ObjectiveLabel.nonLocalizedText = string.Format(mission.objective.ToLocalizedStringPauseMessage(), PrototypeGame.Mission.Ref.objective_parameter);
                    break;
                    default:
                    ObjectiveLabel.nonLocalizedText = mission.objective.ToLocalizedStringPauseMessage();
                    break;
                }
            }

            // AddMissingComponent reuses an existing typing animation if Init runs again, rather
            // than adding a second one.
            ObjectiveLabel.gameObject.AddMissingComponent<UIAnimationTypingTextWithSticking>()
                          .Setup(0.4f, 0.2f, 0.5f, 1f, UIAnimation.Interpolators.EasingType.Linear)
                          .ForcePlay();
        }

        public override void Show()
        {
            base.Show();

            Env.gameAnalytics.NAV__NAVIGATION(Analytics.Screen.pause.ToString());
            GameMessenger.Get<MessageMissionTimeRemaining>().Subscribe(this);
            // Only the MUSIC audio type is paused here, and Hide resumes that same type.
            Zenmetor.SoundManager.SoundManager.Instance.PauseSoundSystem(0.2f, Zenmetor.SoundManager.AudioType.MUSIC);
            Env.isPause = false;

        }

        public override void Hide()
        {
            Zenmetor.SoundManager.SoundManager.Instance.ResumeSoundSystem(0.2f, Zenmetor.SoundManager.AudioType.MUSIC);
            // The mission-time message only reaches the dialog while it is shown. OnDestroy covers
            // the case where it is destroyed without Hide.
            GameMessenger.UnsubscribeFromAll(this);
            base.Hide();
        }

        private void OnDestroy()
        {
            GameMessenger.UnsubscribeFromAll(this);
        }
    }
}
