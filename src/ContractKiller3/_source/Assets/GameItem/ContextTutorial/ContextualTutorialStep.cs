/*
 * Base class for the contextual tutorial steps. A subclass overrides TryToActivate to decide
 * whether to run. It then builds an ActionSequence in StartTutorialSequence and stores it in
 * _tutorialSequence, and tears it down in StopTutorialSequence. The base keeps the shared
 * TutorialHUD reference and the isTutorialActive flag. While a sequence runs, it also listens to
 * MessageHUDState so that pointers are cleared near the mission's end. Helpers cover a PlayerPrefs
 * completion flag, HUD messages, granting tutorial items and reading reference values.
 */
using Zenmetor.Destructible;
using Zenmetor.Localization;
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep : Message.ISubscriber, MessageHUDState.ISubscriber
    {
        public bool isTutorialActive { get; protected set; }
        protected TutorialHUD _thud;
        protected ActionSequence _tutorialSequence;
        /// <summary>
        /// Only stores the HUD and resets the active flag; every override calls this first and then
        /// decides whether to start.
        /// </summary>
        public virtual void TryToActivate( object obj, TutorialHUD thud )
        {
            _thud = thud;
            isTutorialActive = false;
        }
        protected virtual void StartTutorialSequence( object obj )
        {
            GameMessenger.Get<MessageHUDState>().Subscribe( this );
        }
        /// <summary>
        /// Terminates any running sequence, clears the active flag, unsubscribes from HUD state and
        /// drops the HUD reference, so drawing again needs a new HUD from TryToActivate.
        /// </summary>
        public virtual void StopTutorialSequence()
        {
            if ( _tutorialSequence != null )
                _tutorialSequence.Terminate();
            isTutorialActive = false;

            GameMessenger.Get<MessageHUDState>().Unsubscribe( this );
            if ( _thud != null )
                _thud = null;
        }
        protected bool CanShowMissionContextualTutorial()
        {
            // True when the mission flag allows contextual tutorials and Env.contextualTutorial
            // reports no active tutorial.
            return TutorialProps.MissionCantContainContextualTutorial && Env.contextualTutorial.GetActiveTutorial() == null;
        }
        protected bool IsTutorialCompleted()
        {
            // The completion flag is a PlayerPrefs int keyed by this step's ToString() text; any
            // nonzero value counts as completed, and the default 0 means not yet done.
            return PlayerPrefs.GetInt( this.ToString(), 0 ) != 0;
        }
        protected void CompleteTutorial()
        {
            PlayerPrefs.SetInt( this.ToString(), 1 );
        }
        protected void SendGUIMessage( string lid, float lifeTime, Func<bool> isActual )
        {
            // Builds a zero-priority message from a localization id, with isActual as the
            // predicate for how long it still applies. With a HUD attached it goes straight to it;
            // otherwise it is broadcast through MessageShowHUDMessage.
            GUIMessage.Message mg = new GUIMessage.Message();
            mg.message = Strings.GetString( lid );
            mg.lifeTime = lifeTime;
            mg.priority = 0;
            mg.isActual = isActual;

            if ( _thud != null )
                _thud.Message.OnShowHUDMessage( mg );
            else
                GameMessenger.Get<MessageShowHUDMessage>().Send( mg );
        }
        protected void AddCountableItemForTutorial( Model.CountableItem.Type item_type, int amount )
        {
            Env.play.rules.gameState.Inventory.AddCountableItem( item_type, amount );
            // Broadcasts the new total after changing the inventory so listeners see the granted
            // or removed item; a negative amount takes items back.
            GameMessenger.Get<MessageCountableAmountChanged>().Send( Model.CountableItem.id( item_type ), Env.play.rules.GetAmount( item_type ) );
        }
        protected float GetReferenceValue( String id )
        {
            return Model.RefUtils.GetFloat( Env.play.reference, id );
        }
        protected String GetStringReferenceValue( String id )
        {
            return Model.RefUtils.GetString( Env.play.reference, id );
        }
        #region ISubscriber
        /// <summary>
        /// Clears focus and arrow when the HUD enters a pre-final or final sequence state; the
        /// step's own sequence keeps running.
        /// </summary>
        public void OnHUDStateChanged( HUDState state )
        {
            if ( _thud != null )
                if ( state == HUDState.PreFinalSecuenceDefault
                    || state == HUDState.PreFinalSecuenceScope
                    || state == HUDState.FinalSequence )
                {
                    _thud.Focus.ClearFocus();
                    _thud.Arrow.Hide();
                }
        }
        #endregion
    }
}
