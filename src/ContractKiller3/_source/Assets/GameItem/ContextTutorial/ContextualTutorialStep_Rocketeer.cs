/*
 * Teaches dodging a rocketeer's shot. The prompt fires once aiming starts while the player stands
 * still, or when the player arrives back at the node where aiming began. It then freezes play
 * time, disables the camera control, locks every HUD element except one change-cover button, and
 * waits for a left or right press. After the dodge it marks the tutorial complete and watches for
 * explosive damage taken while not crouching. Such a hit shows a timed take-cover hint, and the
 * step ends when that hint's real-time lifetime runs out. The message handlers only set fields
 * that the triggers poll.
 */
using System;
using UnityEngine;
using Zenmetor.Destructible;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep_Rocketeer : ContextualTutorialStep, Message.ISubscriber, MessageInput.ISubscriber, MessagePlayerArriveToNode.ISubscriber,
        MessageRocketeerAimingFinished.ISubscriber, MessageRocketeerAimingStarted.ISubscriber, MessageUnitDamaged.ISubscriber
    {
        private const String TUTORIAL_ROCKETEER_REDUCE_MESSAGE_LIFE_TIME = "tutorial_rocketeer_reduce_message_lifetime";

        /// <summary>
        /// Polled by the first trigger; set when aiming starts on a stationary player or when the
        /// player returns to the aiming node, and cleared when aiming finishes.
        /// </summary>
        private bool _rocketeerStartAiming;
        private bool _hitByRocketNotCrouching;
        /// <summary>
        /// Node the player occupied when aiming began, so arriving back there re-arms the prompt.
        /// </summary>
        private UnitNode _rocketeerAimingNode;
        /// <summary>
        /// Last pressed input; reset to NotSet on start so an earlier press cannot satisfy the
        /// dodge trigger.
        /// </summary>
        private MessageInput.Type _lastPressedButton;
        /// <summary>
        /// Records that this step pushed a zero time scale, so it is popped once, either by the
        /// dodge action or by a stop.
        /// </summary>
        private bool _paused;

        #region Main methods

        public override void TryToActivate( object obj, TutorialHUD thud )
        {
            base.TryToActivate( obj, thud );

            if ( CanShowMissionContextualTutorial() && !IsTutorialCompleted() )
                StartTutorialSequence( obj );
        }
        protected override void StartTutorialSequence( object obj )
        {
            base.StartTutorialSequence( obj );

            _rocketeerStartAiming = false;
            _hitByRocketNotCrouching = false;
            _lastPressedButton = MessageInput.Type.NotSet;

            // Real-time deadline for the take-cover hint. The hit action sets it, and both the
            // hint's predicate and the final trigger read it.
            float timeByEnd = 0;
            _tutorialSequence = new ActionSequence( new GameAction[]
            {
                new ActionCall ( () =>
                {
                    GameMessenger.Get<MessageRocketeerAimingStarted>().Subscribe( this );
                    GameMessenger.Get<MessageRocketeerAimingFinished>().Subscribe( this );
                    GameMessenger.Get<MessagePlayerArriveToNode>().Subscribe( this );
                } ),
                new ActionTrigger ( () =>
                {
                    // Also waits out any player transition before prompting.
                    return _rocketeerStartAiming && !GameplayController.PlayerController.PlayerInTransitionState();
                } ),
                new ActionCall ( () =>
                {
                    UIWidget.Pivot pivot = UIWidget.Pivot.BottomRight;
                    // Prefers the left cover button with a BottomRight arrow pivot. If that button
                    // is missing, hidden or inactive in the hierarchy, it switches to the right
                    // button with a BottomLeft pivot.
                    TutorialElement coverButton = _thud.Elements.GetFirst( TutorialElements.ItemType.ChangeCoverLeft );
                    if ( coverButton == null || !coverButton.Visible || !coverButton.gameObject.activeInHierarchy )
                    {
                        pivot = UIWidget.Pivot.BottomLeft;
                        coverButton = _thud.Elements.GetFirst( TutorialElements.ItemType.ChangeCoverRight );
                    }
                    isTutorialActive = true;

                    // The message stays applicable until a left or right press is recorded.
                    base.SendGUIMessage( "LID_CHANGE_COVER_TO_AVOID_ANY_DAMAGES", 0,
                        () => { return _lastPressedButton != MessageInput.Type.Left && _lastPressedButton != MessageInput.Type.Right; } );
                    if ( _thud != null )
                    {
                        // Locks everything and then unlocks only the chosen cover button, so it is
                        // the one control left usable.
                        _thud.Elements.SetAllLocked( true );
                        _thud.Elements.SetLocked( coverButton.ItemType, false );
                        _thud.Focus.FocusOn( coverButton.ItemType );
                        _thud.Arrow.PointAt( coverButton, pivot );
                    }
                    GameMessenger.Get<MessageInput>().Subscribe( this );
                    GameplayController.PlayerController.PlayerCameraController.SetControl( false );
                    coverButton.SetVisible( true );

                    // A zero time scale freezes play until the dodge, and _paused records that
                    // this push must be popped.
                    Env.playTime.PushTimeScale( 0.0f );
                    _paused = true;
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT5_ROCKETEER );
                } ),
                new ActionTrigger ( () =>
                {
                    return _lastPressedButton == MessageInput.Type.Left || _lastPressedButton == MessageInput.Type.Right;
                } ),
                new ActionCall ( () =>
                {
                    CompleteTutorial();
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT5_ROCKETEER_AVOIDED );
                    Env.playTime.PopTimeScale();
                    _paused = false;
                    GameplayController.PlayerController.PlayerCameraController.SetControl( true );
                    if ( _thud != null )
                    {
                        _thud.Elements.SetAllLocked( false );
                        _thud.Focus.ClearFocus();
                        _thud.Arrow.Hide();
                    }

                    // Cleared again right before subscribing to damage, so only hits taken after
                    // the dodge count.
                    _hitByRocketNotCrouching = false;
                    GameMessenger.Get<MessageUnitDamaged>().Subscribe( this );
                } ),
                new ActionTrigger ( () =>
                {
                    return _hitByRocketNotCrouching;
                } ),
                new ActionCall ( () =>
                {
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT5_ROCKETEER_HIT );
                    float lifeTime = GetReferenceValue( TUTORIAL_ROCKETEER_REDUCE_MESSAGE_LIFE_TIME );
                    // Example: a 4-second lifetime read at 100 s real time sets the deadline to
                    // 104 s; the hint applies until then and the next trigger passes after it.
                    timeByEnd = lifeTime + Env.realTime.SinceStartup ;
                    base.SendGUIMessage( "LID_TAKE_COVER_TO_REDUCE_DAMAGE_FROM_ROCKETS", lifeTime, () => { return timeByEnd >= Env.realTime.SinceStartup; } );
                } ),
                new ActionTrigger ( () =>
                {
                    return timeByEnd < Env.realTime.SinceStartup;
                } ),
                new ActionCall ( () =>
                {
                    // Drops every subscription at once, including the HUD state, aiming, arrival,
                    // input and damage subscriptions added along the way.
                    GameMessenger.UnsubscribeFromAll( this );
                    if ( _thud != null )
                    {
                        _thud.Focus.ClearFocus();
                        _thud.Arrow.Hide();
                    }
                    isTutorialActive = false;
                    _tutorialSequence.Terminate();
                    _tutorialSequence = null;
                } )
            });

            _tutorialSequence.Start();
        }
        public override void StopTutorialSequence()
        {
            if ( isTutorialActive )
                GameMessenger.UnsubscribeFromAll( this );
            // _paused is true only between the prompt and the dodge, so this undoes the freeze and
            // camera lock when the step is stopped in that window.
            if ( _paused )
            {
                _paused = false;
                Env.playTime.PopTimeScale();
                GameplayController.PlayerController.PlayerCameraController.SetControl( true );
            }
            base.StopTutorialSequence();
        }
        #endregion

        #region ISubscriber

        public void OnInput( MessageInput.Type inputType, bool pressed )
        {
            if ( pressed )
                _lastPressedButton = inputType;
        }
        /// <summary>
        /// Only a stationary player arms the prompt, but the aiming node is recorded either way so
        /// OnPlayerArriveToNode can arm it later.
        /// </summary>
        public void OnRocketeerAimingStarted( object rocketeer, Vector3 point )
        {
            if ( !GameplayController.PlayerController.IsPlayerMoving() )
                _rocketeerStartAiming = true;

            _rocketeerAimingNode = GameplayController.PlayerController.Protagonist.travelingBehaviour.CurrentNode;
        }
        public void OnRocketeerAimingFinished( object rocketeer )
        {
            _rocketeerStartAiming = false;
            _rocketeerAimingNode = null;
        }
        public void OnPlayerArriveToNode( PlayerNode node )
        {
            if ( _rocketeerAimingNode != null && node == _rocketeerAimingNode )
                _rocketeerStartAiming = true;
        }
        /// <summary>
        /// Sets the flag only while the step is active, for damage to the player unit that is
        /// explosive and taken while not crouching; any explosive damage qualifies, not only
        /// rockets.
        /// </summary>
        public void OnUnitDamaged( Unit unit, Zenmetor.Destructible.IWeapon weapon, DamageDescription damage, Hitable hitable )
        {
            if ( isTutorialActive )
                if ( unit is PlayerUnit && damage is ExplosiveDamageDescription && !GameplayController.PlayerController.Protagonist.crouchingBehaviour.isCrouching )
                    _hitByRocketNotCrouching = true;
        }

        #endregion
    }
}
