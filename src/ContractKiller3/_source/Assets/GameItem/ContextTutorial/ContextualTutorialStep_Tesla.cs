/*
 * Introduces the charged shot when the player carries an energy weapon and the mission allows
 * contextual tutorials. TryToActivate marks the tutorial completed at once, subscribes to
 * charged-shot and weapon-change messages, and shows a story dialog. Closing the dialog calls
 * TryToFinishTeslaTutorial, which routes each event. With a non-energy weapon it asks the player
 * to switch. With a charged shot above the tutorial_tesla_charge_count reference value it ends the
 * step. Otherwise it starts the hint sequence if none is running.
 */
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep_Tesla : ContextualTutorialStep, Message.ISubscriber, MessageChargedShotOccured.ISubscriber, MessagePlayerWeaponChangeFinished.ISubscriber
    {
        private const String TUTORIAL_TESLA_TIMER = "tutorial_tesla_timer";
        private const String TUTORIAL_TESLA_CHARGE_COUNT = "tutorial_tesla_charge_count";

        private PlayerWeapon _currentWeapon;
        /// <summary>
        /// Set once the charge hint has been sent, so later restarts skip the tutorial_tesla_timer
        /// delay.
        /// </summary>
        private bool _teslaMessageWasShown;

        #region Main methods

        public override void TryToActivate( object obj, TutorialHUD thud )
        {
            base.TryToActivate( obj, thud );

            if ( CanShowMissionContextualTutorial() && GameplayController.PlayerController.WeaponController.Weapons.Find(w => w.type == WeaponType.Energy) != null && !IsTutorialCompleted() )
            {
                GameMessenger.Get<MessageChargedShotOccured>().Subscribe( this );
                GameMessenger.Get<MessagePlayerWeaponChangeFinished>().Subscribe( this );
                isTutorialActive = true;
                Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT2_TESLA );

                _currentWeapon = GameplayController.PlayerController.WeaponController.CurrentWeapon;
                // The completion flag is stored before the player does anything, so this tutorial
                // is not offered again even if it is abandoned now.
                CompleteTutorial();

                StoryDialog storyDialog = StoryDialog.Create( Strings.GetString( "LID_TM_TITLE_FIRST TESLA" ), Strings.GetString( "LID_TM_TESLA_RIFLE_FIRE_INFO" ) );
                storyDialog.SetOnCloseAction( () =>
                {
                    TryToFinishTeslaTutorial( 0 );
                } );
            }
        }

        protected override void StartTutorialSequence( object obj )
        {
            base.StartTutorialSequence( obj );

            // Waits tutorial_tesla_timer real-time seconds before the first hint and zero seconds
            // on restarts, sends the hint, then idles until isTutorialActive is cleared and
            // unsubscribes.
            _tutorialSequence = new ActionSequence( new GameAction[]
            {
                new ActionDelayRealtimeSec( _teslaMessageWasShown ? 0 : GetReferenceValue( TUTORIAL_TESLA_TIMER ) ),
                new ActionCall ( () =>
                {
                    // The hint applies only while the step is active and _teslaMessageWasShown is
                    // set, which happens right after sending.
                    SendGUIMessage( "LID_PRESS_AND_HOLD_FIRE_TO_CHARGE_YOUR_ATTACK", 0, () => { return isTutorialActive && _teslaMessageWasShown; } );
                    _teslaMessageWasShown = true;
                } ),
                new ActionTrigger ( () =>
                {
                    return !isTutorialActive;
                } ),
                new ActionCall ( () =>
                {
                    GameMessenger.Get<MessageChargedShotOccured>().Unsubscribe( this );
                    GameMessenger.Get<MessagePlayerWeaponChangeFinished>().Unsubscribe( this );
                    _tutorialSequence.Terminate();
                    _tutorialSequence = null;
                } )
            } );
            _tutorialSequence.Start();
        }
        public override void StopTutorialSequence()
        {
            if ( isTutorialActive )
            {
                GameMessenger.Get<MessageChargedShotOccured>().Unsubscribe( this );
                GameMessenger.Get<MessagePlayerWeaponChangeFinished>().Unsubscribe( this );
            }
            base.StopTutorialSequence();
        }
        #endregion

        #region ISubscriber

        public void OnChargedShotOccured( int charges )
        {
            TryToFinishTeslaTutorial( charges );
        }
        /// <summary>
        /// Tracks the newly selected weapon; switching back to an energy weapon restarts the hint
        /// without the delay.
        /// </summary>
        public void OnPlayerWeaponChangeFinished( PlayerWeapon weapon )
        {
            _currentWeapon = weapon;
            TryToFinishTeslaTutorial( 0 );
        }
        /// <summary>
        /// The dialog close and weapon changes pass 0 charges, so with a non-negative reference
        /// value they can only prompt a switch or start the hint, never finish the step.
        /// </summary>
        private void TryToFinishTeslaTutorial( int chargeCount )
        {
            if ( isTutorialActive )
            {
                // A known non-energy weapon terminates the running hint and shows the switch
                // prompt, which applies while the current weapon is not an energy weapon. A null
                // _currentWeapon falls through to the charge checks.
                if ( _currentWeapon != null && _currentWeapon.type != WeaponType.Energy )
                {
                    if ( _tutorialSequence != null )
                        _tutorialSequence.Terminate();
                    SendGUIMessage( "LID_SWITCH_YOUR_WEAPON_TO_TESLA_RIFLE", 0, () => { return GameplayController.PlayerController.WeaponController.CurrentWeapon.type != WeaponType.Energy; } );
                }
                else if ( chargeCount > GetReferenceValue( TUTORIAL_TESLA_CHARGE_COUNT ) )
                {
                    // Reached when chargeCount is strictly greater than the reference value: with
                    // a value of 2, a 3-charge shot ends the step but a 2-charge shot does not.
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT2_TESLA_USED );
                    GameMessenger.Get<MessageChargedShotOccured>().Unsubscribe( this );
                    GameMessenger.Get<MessagePlayerWeaponChangeFinished>().Unsubscribe( this );
                    isTutorialActive = false;
                    if ( _tutorialSequence != null )
                        _tutorialSequence.Terminate();
                }
                else if ( _tutorialSequence == null || _tutorialSequence.actionState != ActionState.Started )
                    StartTutorialSequence(null);
            }
        }
        #endregion
    }
}
