/*
 * Keeps a stack of open modal dialogs and shifts their depth so the topmost one is active above a
 * shared shadow. Add and Show push a dialog; Hide and Remove pop it. A push sends the previous top
 * backwards and deactivates it, or brings the shadow forward if the stack was empty. A pop
 * reverses this. Each change sends MessageDialogsSetVisibility.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    /// <summary>
    /// System object that manages the Dialogs display. Contains an instance of object with pre-defined shadow.
    /// Awake is used instead of Start because Start can be delayed by some seconds after the Load is complete.
    /// </summary>
    public class ModalDialogsParent : MonoBehaviour
    {
        /// <summary>
        /// Depth offset applied once to each added dialog. In Awake the shadow is shifted the same
        /// step below its starting depth.
        /// </summary>
        public const int DIALOG_DEPTH_STEP = 50;

        public GameObject Shadow;

        public bool AreAny
        {
            get
            {
                // Checks for null, so it returns false before Awake has created the list.
                return _currentDialogs != null && _currentDialogs.Count > 0;
            }
        }

        private List<ModalDialog> _currentDialogs;

        public void Add(ModalDialog dialog)
        {
            Utils.PlaceUnderAndApplyLayer(dialog.gameObject, transform);
            // Push does not move the new dialog, so Add only applies this depth step. Show, by
            // contrast, moves the dialog a further 100 through Move.
            Utils.Shift(dialog.gameObject, DIALOG_DEPTH_STEP);

            Push(dialog);
        }

        public void Show(ModalDialog dialog)
        {
            // Reverses the backward move that Hide applied, reactivating the dialog before it is
            // pushed back on top.
            Move(dialog.gameObject, Direction.Forward);

            Push(dialog);
        }

        public void Hide(ModalDialog dialog)
        {
            // Pop comes before Move so that, when this was the top dialog, the one below it is
            // brought forward first.
            Pop(dialog);

            Move(dialog.gameObject, Direction.Backwards);
        }

        public void Remove(ModalDialog dialog)
        {
            // Pops without moving or deactivating the dialog itself.
            Pop(dialog);
        }

        protected virtual void Awake()
        {
            _currentDialogs = new List<ModalDialog>();
            Utils.Shift(Shadow, -DIALOG_DEPTH_STEP);
            GameMessenger.Get<MessageDialogsSetVisibility>().Send();
        }

        protected virtual void Push(ModalDialog dialog)
        {
            if (AreAny)
            {
                Move(_activeDialog.gameObject, Direction.Backwards);
            }
            else
            {
                MoveBG(Direction.Forward);
            }

            dialog.PlayShowAnimations();
            _currentDialogs.Add(dialog);

            GameMessenger.Get<MessageDialogsSetVisibility>().Send();
        }

        protected virtual void Pop(ModalDialog dialog)
        {
            // Captured before the removal, because afterwards _activeDialog would name the dialog
            // below.
            bool isActive = AreAny && dialog == _activeDialog;

            // Removing a dialog that is not on top leaves the other dialogs' depth and active
            // state untouched.
            _currentDialogs.Remove(dialog);

            if (isActive)
            {
                if (AreAny)
                {
                    Move(_activeDialog.gameObject, Direction.Forward);
                }
                else
                {
                    MoveBG(Direction.Backwards);
                }
            }

            GameMessenger.Get<MessageDialogsSetVisibility>().Send();
        }

        protected virtual void MoveBG(Direction direction)
        {
            Move(Shadow, direction);
        }

        protected void Move(GameObject go, Direction direction)
        {
            // Forward shifts the object by +100 and activates it; Backwards shifts it by -100 and
            // deactivates it. Paired moves therefore cancel out.
            int numSteps = 100;
            if (direction == Direction.Backwards)
            {
                numSteps *= -1;
            }

            Utils.Shift(go, numSteps);

            go.SetActive(direction == Direction.Forward);
        }

        protected ModalDialog _activeDialog
        {
            get
            {
                // The last element is the top. Indexing an empty list throws, which is why Push
                // and Pop check AreAny first.
                return _currentDialogs[_currentDialogs.Count - 1];
            }
        }

        protected enum Direction
        {
            Backwards = 0,
            Forward = 1
        }
    }
}
