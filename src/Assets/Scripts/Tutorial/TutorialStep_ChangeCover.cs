/*
 * Step that completes when the player finishes moving to another cover node. OnStart shows,
 * unlocks and focuses the given cover button, points the arrow at its first element, shows
 * LocalizedText and subscribes to node-change start and finish messages. A started move hides the
 * message and arrow, and a finished move sets the flag. OnFinish clears the focus and
 * unsubscribes.
 */
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_ChangeCover : TutorialStep, 
        Message.ISubscriber,
        MessagePlayerNodeChangeFinished.ISubscriber,
        MessagePlayerNodeChangeStarted.ISubscriber
    {
        private readonly TutorialElements.ItemType _itemType;
        private readonly string _message;
        private readonly UIWidget.Pivot _arrowPivot;
        private bool _nodeChanged;

        public TutorialStep_ChangeCover(TutorialElements.ItemType itemType, UIWidget.Pivot arrowPivot, string message)
        {
            _itemType = itemType;
            _arrowPivot = arrowPivot;
            _message = message;
        }

        /// <summary>
        /// Returning the message key lets Localize cache its localized text for OnStart.
        /// </summary>
        protected override string Text()
        {
            return _message;
        }

        protected override void OnStart()
        {
            ShowAndUnlock(_itemType);
            hud.Focus.FocusOn(_itemType);
            hud.Arrow.PointAt(hud.Elements.GetFirst(_itemType), _arrowPivot);
            // LocalizedText is only set if Localize was called before Start.
            hud.Message.Show(LocalizedText);

            GameMessenger.Get<MessagePlayerNodeChangeStarted>().Subscribe(this);
            GameMessenger.Get<MessagePlayerNodeChangeFinished>().Subscribe(this);
        }

        protected override void OnFinish()
        {
            hud.Focus.ClearFocus();
            GameMessenger.Get<MessagePlayerNodeChangeStarted>().Unsubscribe(this);
            GameMessenger.Get<MessagePlayerNodeChangeFinished>().Unsubscribe(this);
        }

        protected override bool IsComplete()
        {
            return _nodeChanged;
        }

        public void OnPlayerNodeChangeStarted(PlayerNode node)
        {
            hud.Message.Hide();
            hud.Arrow.Hide();
        }

        /// <summary>
        /// Any finished node change counts; the node passed in is not checked.
        /// </summary>
        public void OnPlayerNodeChangeFinished(PlayerNode node)
        {
            _nodeChanged = true;
        }
    }
}
