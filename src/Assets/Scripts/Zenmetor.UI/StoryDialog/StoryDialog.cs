/*
 * A modal dialog with a title and text that pauses the game while it is open. Init pushes a time
 * scale of 0 and sends MessagePauseStarted; Destroy sends MessagePauseFinished and pops the time
 * scale, so each shown dialog needs exactly one Destroy to keep the time-scale stack balanced.
 * Closing runs the optional close action before destroying.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	public class StoryDialog : ModalDialogContent
	{
	    private const string RESOURCE_PATH = "GUI/Common/Prefabs/StoryDialog";
        public LabelLocalization Title;
        public LabelLocalization Text;
        private Action _onClose;

        public static StoryDialog Create( Model.StoryDialogRef dialogRef )
        {
            StoryDialog dialog = ModalDialog.CreateFrom( RESOURCE_PATH ) as StoryDialog;
            dialog.Init( dialogRef );
            return dialog;
        }

        public static StoryDialog Create( string title, string text )
        {
            StoryDialog dialog = ModalDialog.CreateFrom( RESOURCE_PATH ) as StoryDialog;
            dialog.Init( title, text );
            return dialog;
        }

        public void SetOnCloseAction( Action onClose )
        {
            _onClose = onClose;
        }

		void Update()
		{
            // Polls a global continue flag and clears it after closing, so a single continue
            // request closes only the first dialog that sees it.
            if ( Env.isContinue )
            {
                OnContinue();
                Env.isContinue = false;
            }
		}

        public void OnContinue()
        {
            _onClose.InvokeEvent();
            Destroy();
        }

        public override void Destroy()
        {
            GameMessenger.Get<MessagePauseFinished>().Send();
            Env.playTime.PopTimeScale();
            _onClose = null;
            base.Destroy();
        }

        private void Init( Model.StoryDialogRef dialogRef )
        {
            // The ids are resolved here, and the string overload then passes its arguments through
            // Strings.GetString again.
            Init( Strings.GetString( dialogRef.lid_title ), Strings.GetString( dialogRef.lid_text ) );
        }

        private void Init( string title, string text )
        {
            base.Init();

            Title.nonLocalizedText = Strings.GetString(title);
            Text.nonLocalizedText = Strings.GetString(text);
            Env.playTime.PushTimeScale(0f);
            GameMessenger.Get<MessagePauseStarted>().Send();
        }
	}
}
