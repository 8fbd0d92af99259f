/*
 * Teaches medkit use once, guarded by the PlayerPrefs completion flag. After activation it waits
 * silently until the player's health ratio drops below the tutorial_medkit_low_health reference
 * value, with the medkit button visible and unlocked. It then grants one medkit, points at the
 * button and waits for the medkit count to drop. The flag is written as the prompt appears, so the
 * prompt is not repeated even if the player never heals.
 */
using System;
using UnityEngine;
using Zenmetor.Destructible;

namespace Zenmetor.ContractKiller3
{
    public class ContextualTutorialStep_Medkit : ContextualTutorialStep
    {
        private const String TUTORIAL_MEDKIT_LOW_HEALTH = "tutorial_medkit_low_health";

        #region Main methods

        public override void TryToActivate( object obj, TutorialHUD thud )
        {
            base.TryToActivate( obj, thud );

            if ( !IsTutorialCompleted() )
                StartTutorialSequence( obj );
        }
        protected override void StartTutorialSequence( object obj )
        {
            // obj must be the player's Destructible; any other object returns before a sequence is
            // built, leaving the step inactive.
            Destructible.Destructible player = obj as Destructible.Destructible;
            if ( player == null )
                return;

            base.StartTutorialSequence( obj );
            // Stays false while waiting for low health, so a StopTutorialSequence during the wait
            // removes no medkit.
            isTutorialActive = false;
            // The button is looked up once here; with no HUD it is null and the first trigger
            // never passes.
            TutorialElement medkitButton = _thud != null ? _thud.Elements.GetFirst( TutorialElements.ItemType.MedkitButton ) : null;
            float percentage = GetReferenceValue( TUTORIAL_MEDKIT_LOW_HEALTH );
            float medkitCount = Env.play.rules.GetAmount( Model.CountableItem.Type.medkit );

            _tutorialSequence = new ActionSequence( new GameAction[]
            {
                new ActionTrigger ( () =>
                {
                    // Example: with a reference value of 0.3 and a maxHP of 100, the trigger
                    // passes once hp falls below 30 (25/100 = 0.25), provided the button is
                    // usable.
                    return CanShowMissionContextualTutorial() && player.hp / player.maxHP < percentage && medkitButton != null && medkitButton.Visible && !medkitButton.Locked;
                } ),
                new ActionCall ( () =>
                {
                    isTutorialActive = true;
                    CompleteTutorial();
                    AddCountableItemForTutorial( Model.CountableItem.Type.medkit, 1 );

                    base.SendGUIMessage( "LID_USE_MEDKIT_TO_HEAL_YOUR_SELF", 0, () => isTutorialActive );
                    if ( _thud != null )
                        _thud.Arrow.PointAt( medkitButton, UIWidget.Pivot.BottomRight );

                    // Re-read after the grant, so the next trigger fires only when the count falls
                    // below the post-grant total.
                    medkitCount = Env.play.rules.GetAmount( Model.CountableItem.Type.medkit );
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT1_MEDKIT );
                } ),
                new ActionTrigger ( () =>
                {
                    return medkitCount > Env.play.rules.GetAmount( Model.CountableItem.Type.medkit );
                } ),
                new ActionCall ( () =>
                {
                    Env.gameAnalytics.tutorial.Process( TutorialAnalytics.Step.TCONT1_MEDKIT_USED );
                    isTutorialActive = false;
                    if ( _thud != null )
                        _thud.Arrow.Hide();
                    _tutorialSequence.Terminate();
                    _tutorialSequence = null;
                } )
            });
            _tutorialSequence.Start();
        }
        public override void StopTutorialSequence()
        {
            if ( isTutorialActive )
                AddCountableItemForTutorial( Model.CountableItem.Type.medkit, -1 );
            base.StopTutorialSequence();
        }
        #endregion
    }
}
