/*
 * Teaches the sniper scope zoom on the mission whose id matches the tutorial_zoom_mission
 * reference value, while that mission is not completed and the player carries a sniper weapon.
 * After a story dialog it hides every visible HUD element except the zoom button, locks all
 * others, and waits for a ZoomingSwitch press. It then points at the scope's telescopic slider and
 * waits until its scroll value exceeds the tutorial_zoom_slider_percent reference value. Finally
 * it restores the saved elements, unlocks the HUD and clears focus and arrow. OnInput records the
 * last press, which the first trigger polls.
 */
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep_Zoom : ContextualTutorialStep, Message.ISubscriber, MessageInput.ISubscriber
    {
        private const String TUTORIAL_ZOOM_MISSION = "tutorial_zoom_mission";
        private const String TUTORIAL_ZOOM_SLIDER_PERCENT = "tutorial_zoom_slider_percent";

        /// <summary>
        /// Reset to NotSet in TryToActivate, so a press made before the tutorial cannot satisfy the
        /// zoom trigger.
        /// </summary>
        private MessageInput.Type _lastPressedButton;

        #region Main methods

        public override void TryToActivate( object obj, TutorialHUD thud )
        {
            base.TryToActivate( obj, thud );

            if ( CanShowMissionContextualTutorial() && String.Equals( PrototypeGame.Mission.Ref.id, base.GetStringReferenceValue( TUTORIAL_ZOOM_MISSION ) ) )
            {
                if ( GameplayController.PlayerController.WeaponController.Weapons.Find(w => w.type == WeaponType.Sniper) != null )
                {
                    // No PlayerPrefs flag is checked, so the tutorial repeats on each play of the
                    // matching mission until that mission is completed.
                    if ( !Env.play.rules.IsMissionCompleted( PrototypeGame.Mission.Ref.id ) )
                    {
                        this.isTutorialActive = true;
                        this._lastPressedButton = MessageInput.Type.NotSet;

                        StoryDialog storyDialog = StoryDialog.Create( Strings.GetString( "LID_TM_TITLE_MISSION_ZOOM_TUTORIAL" ), Strings.GetString( "LID_TM_MISSION_ZOOM_TUTORIAL_INFO" ) );
                        storyDialog.SetOnCloseAction( () =>
                        {
                            StartTutorialSequence( obj );
                        } );
                    }
                }
            }
        }
        protected override void StartTutorialSequence( object obj )
        {
            base.StartTutorialSequence( obj );

            float zoom_slider_percent = this.GetReferenceValue( ContextualTutorialStep_Zoom.TUTORIAL_ZOOM_SLIDER_PERCENT );

            // Filled in by the second action. It stays null if no scope or slider is found, which
            // lets the next trigger pass at once.
            HUDTelescopicSlider slider = null;
            // Snapshot of the elements visible when the sequence is built. The same list is hidden
            // during the tutorial and shown again at the end; elements not visible now are never
            // touched.
            System.Collections.Generic.List<TutorialElement> visibleElements = _thud != null ? _thud.Elements.GetAllVisible() : new System.Collections.Generic.List<TutorialElement>();
            _tutorialSequence = new ActionSequence( new GameAction[]
            {
                new ActionCall ( () =>
                {
                    base.SendGUIMessage( "LID_TAP_TO_ZOOM_IN", 0, () => this.isTutorialActive );
                    if ( _thud != null )
                    {
                        // Hides every snapshot element except the zoom button, then forces the
                        // zoom button visible and unlocked in case it was hidden or locked.
                        for ( int i = 0; i < visibleElements.Count; i++ )
                            if ( visibleElements[i].ItemType != TutorialElements.ItemType.ZoomButton )
                                visibleElements[i].SetVisible( false );

                        _thud.Elements.SetAllLocked( true );
                        _thud.Elements.SetVisible( TutorialElements.ItemType.ZoomButton, true );
                        _thud.Elements.SetLocked( TutorialElements.ItemType.ZoomButton, false );

                        _thud.Focus.FocusOn( TutorialElements.ItemType.ZoomButton );
                        _thud.Arrow.PointAt( _thud.Elements.GetFirst( TutorialElements.ItemType.ZoomButton ), UIWidget.Pivot.TopRight );
                    }
                    GameMessenger.Get<MessageInput>().Subscribe( this );
                } ),
                new ActionTrigger ( () =>
                {
                    return _lastPressedButton == MessageInput.Type.ZoomingSwitch;
                } ),
                new ActionCall ( () =>
                {
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT3_ZOOM );
                    if ( _thud != null )
                    {
                        // After the zoom switch the whole snapshot is hidden, zoom button
                        // included.
                        _thud.Elements.SetAllLocked( true );
                        for ( int i = 0; i < visibleElements.Count; i++ )
                            visibleElements[i].SetVisible( false );

                        PlayerWeapon currentWeapon = GameplayController.PlayerController.WeaponController.CurrentWeapon;
                        if ( currentWeapon != null && currentWeapon.HudScope != null )
                        {
                            // Searches the scope including inactive children and takes the first
                            // slider; focus is cleared and the arrow moves onto the slider sprite.
                            HUDTelescopicSlider[] sliders = currentWeapon.HudScope.GetComponentsInChildren<HUDTelescopicSlider>( true );
                            slider = sliders != null && sliders.Length > 0 ? sliders[0] : null;
                            if ( slider != null )
                            {
                                _thud.Focus.ClearFocus();
                                base.SendGUIMessage( "LID_USE_SLIDER_TAB_TO_INCREASE_ZOOM_LEVEL", 0, () => this.isTutorialActive );
                                _thud.Arrow.PointAt( slider.sprite, UIWidget.Pivot.BottomRight );
                            }
                        }
                    }
                } ),
                new ActionTrigger ( () =>
                {
                    // Example: with a reference value of 0.5, this passes once the slider's scroll
                    // value goes above 0.5. With no slider it passes immediately, skipping the
                    // slider step.
                    return slider == null || slider.GetScrollValue() > zoom_slider_percent;
                } ),
                new ActionCall ( () =>
                {
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT3_ZOOM_USED );
                    GameMessenger.Get<MessageInput>().Unsubscribe( this );
                    isTutorialActive = false;
                    if ( _thud != null )
                    {
                        // Shows the snapshot again; TutorialElement.SetVisible can still keep a
                        // weapon switch button hidden.
                        for ( int i = 0; i < visibleElements.Count; i++ )
                            visibleElements[i].SetVisible( true );
                        _thud.Focus.ClearFocus();
                        _thud.Elements.SetAllLocked( false );
                        _thud.Arrow.Hide();
                    }
                    _tutorialSequence.Terminate();
                    _tutorialSequence = null;
                } )
            });
            _tutorialSequence.Start();
        }
        public override void StopTutorialSequence()
        {
            if ( isTutorialActive )
                GameMessenger.Get<MessageInput>().Unsubscribe( this );
            base.StopTutorialSequence();
        }
        #endregion

        #region ISubscriber

        public void OnInput( MessageInput.Type inputType, bool pressed )
        {
            if ( pressed )
                _lastPressedButton = inputType;
        }
        #endregion
    }
}
