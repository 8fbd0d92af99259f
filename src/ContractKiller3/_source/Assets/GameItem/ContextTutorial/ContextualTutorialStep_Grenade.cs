/*
 * Runs the sticky grenade tutorial on the mission whose id matches the tutorial_grenade_mission
 * reference value, for as long as that mission is not completed. TryToActivate shows a story
 * dialog, and closing it starts the sequence. The sequence grants one sticky grenade, focuses the
 * HUD on the sticky button and waits for the grenade count to drop. OnInput keeps the arrow
 * matched to whether a grenade weapon is selected. StopTutorialSequence takes the granted grenade
 * back if the sequence is cut short.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep_Grenade : ContextualTutorialStep, Message.ISubscriber, MessageInput.ISubscriber
    {
        private const String TUTORIAL_GRENADE_MISSION = "tutorial_grenade_mission";

        #region Main methods

        public override void TryToActivate( object obj, TutorialHUD thud )
        {
            base.TryToActivate( obj, thud );
            // No PlayerPrefs flag is checked here, so the tutorial repeats on every play of the
            // matching mission until the mission itself is completed.
            if ( base.CanShowMissionContextualTutorial() && String.Equals( PrototypeGame.Mission.Ref.id, base.GetStringReferenceValue( TUTORIAL_GRENADE_MISSION ) ) )
            {
                if ( !Env.play.rules.IsMissionCompleted( PrototypeGame.Mission.Ref.id ) )
                {
                    isTutorialActive = true;
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT4_STICKY );

                    StoryDialog storyDialog = StoryDialog.Create( Strings.GetString( "LID_TM_TITLE_MISSION_GRENADE_TUTORIAL" ), Strings.GetString( "LID_TM_MISSION_GRENADE_TUTORIAL_INFO" ) );
                    // The sequence starts only after the player closes the dialog; the closure
                    // captures obj for it.
                    storyDialog.SetOnCloseAction( () =>
                    {
                        StartTutorialSequence( obj );
                    } );
                }
            }
        }
        protected override void StartTutorialSequence( object obj )
        {
            base.StartTutorialSequence( obj );

            // This first read is overwritten at the end of the first action; it exists so the
            // closures below share one variable.
            float grenadeCount = Env.play.rules.GetAmount( Model.CountableItem.Type.sticky_grenade );

            _tutorialSequence = new ActionSequence( new GameAction[]
            {
                new ActionCall ( () =>
                {
                    base.SendGUIMessage( "LID_USE_A_GRENADE_TO_TAKE_OUT_THE_GROUP_OF_ENEMIES", 0, () => isTutorialActive );
                    GameMessenger.Get<MessageHUDState>().Subscribe( this );
                    // The count is re-read after this grant, so the trigger compares against the
                    // total that includes the tutorial grenade. For example, with 2 owned the
                    // grant makes 3, and the trigger fires when the count falls back to 2.
                    base.AddCountableItemForTutorial( Model.CountableItem.Type.sticky_grenade, 1 );
                    if ( _thud != null )
                    {
                        _thud.Focus.FocusOn( TutorialElements.ItemType.StickyButon );
                        _thud.Arrow.PointAt( _thud.Elements.GetFirstVisible( TutorialElements.ItemType.StickyButon ), UIWidget.Pivot.TopRight );
                    }
                    GameMessenger.Get<MessageInput>().Subscribe( this );
                    grenadeCount = Env.play.rules.GetAmount( Model.CountableItem.Type.sticky_grenade );
                } ),
                new ActionTrigger ( () =>
                {
                    // Any decrease in the sticky grenade amount is taken as the throw.
                    return grenadeCount > Env.play.rules.GetAmount( Model.CountableItem.Type.sticky_grenade );
                } ),
                new ActionCall ( () =>
                {
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT4_STICKY_USED );
                    if ( _thud != null )
                    {
                        _thud.Focus.ClearFocus();
                        _thud.Arrow.Hide();
                    }
                    GameMessenger.Get<MessageInput>().Unsubscribe( this );
                    isTutorialActive = false;
                    // The sequence terminates itself and drops the reference, so a later
                    // StopTutorialSequence neither refunds a grenade nor terminates it again.
                    _tutorialSequence.Terminate();
                    _tutorialSequence = null;
                } )
            });
            _tutorialSequence.Start();
        }
        public override void StopTutorialSequence()
        {
            if ( isTutorialActive )
            {
                // The refund applies only while the sequence reports Started; it removes the one
                // grenade the first action granted when the tutorial is cut short.
                if ( _tutorialSequence != null && _tutorialSequence.actionState == ActionState.Started )
                    base.AddCountableItemForTutorial( Model.CountableItem.Type.sticky_grenade, -1 );
                GameMessenger.Get<MessageInput>().Unsubscribe( this );
            }
            base.StopTutorialSequence();
        }
        #endregion

        #region ISubscriber

        public void OnInput( MessageInput.Type inputType, bool pressed )
        {
            if ( pressed )
                TryToUpdateGrenadeTutorial( inputType );
        }
        /// <summary>
        /// Runs on each press of the sticky grenade input. It hides the arrow when the current
        /// consumable weapon is not a GrenadeWeapon (the as cast yields null), and otherwise points
        /// the arrow back at the sticky button.
        /// </summary>
        private void TryToUpdateGrenadeTutorial( MessageInput.Type inputType )
        {
            if ( isTutorialActive && inputType == MessageInput.Type.UseStickyGrenade )
            {
                if ( _thud != null )
                {
                    PlayerWeapon grenade = GameplayController.PlayerController.ConsumableWeaponController.GetCurrentWeapon() as GrenadeWeapon;
                    if ( grenade == null )
                        _thud.Arrow.Hide();
                    else
                        _thud.Arrow.PointAt( _thud.Elements.GetFirstVisible( TutorialElements.ItemType.StickyButon ), UIWidget.Pivot.TopRight );
                }
            }
        }

        #endregion
    }
}
