/*
 * Step that completes when the upgrades screen's buy button is pressed. OnStart stores the
 * TutorialColliders state and schedules FocusOnBuyButton. That method recollects HUD elements,
 * shows and unlocks TCBuy, redirects the buy handler to OnTCBuy and highlights the button. OnTCBuy
 * shows the purchased label, hides the arrow, sets the completion flag and reports analytics.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Base_WaitForUpgradeBuy : TutorialStep
    {
        private bool _buyButtonPressed;
        private object _storedCollidersState;

        protected override void OnStart()
        {
            _storedCollidersState = TutorialColliders.Disable();
            _buyButtonPressed = false;
            // Runs after half a second and then the end of that frame, so the focus applies to
            // whatever TCBuy elements exist by then.
            DelayedCall.Execute(new YieldInstruction[]{new WaitForSeconds(0.5f), new WaitForEndOfFrame()}, FocusOnBuyButton);
        }

        protected override void OnFinish()
        {
            TutorialColliders.Restore(_storedCollidersState);
            hud.Focus.ClearFocus();
        }

        protected override bool IsComplete()
        {
            return _buyButtonPressed;
        }


        private void OnTCBuy()
        {
            var upgradesScreen = Utils.FindObjectOfType<UpgradesScreen>();
            upgradesScreen.UpgradeInfoPlate.ShowUpgradePurchasedLabel();

            hud.Arrow.Hide();
            _buyButtonPressed = true;

            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.TUI_BASE_PURCHASE_LVL);
        }

        private void FocusOnBuyButton()
        {
            // Rebuilds the element registry first so the calls below find TCBuy elements added
            // since the last collection.
            hud.Elements.OnTutorialElementsUpdate();
            ShowAndUnlock(TutorialElements.ItemType.TCBuy);
            OverwriteTCBuyHandler();

			// A failure while focusing or pointing is logged with its stack trace and does not
			// stop the step. Completion still depends only on the buy handler.
			try {
				hud.Focus.FocusOn(TutorialElements.ItemType.TCBuy);
            	hud.Arrow.PointAt(hud.Elements.GetFirst(TutorialElements.ItemType.TCBuy), UIWidget.Pivot.BottomLeft);
			}
			catch (Exception e){
				Debug.LogError("Exception thrown by Focus... Stack: " + e.StackTrace);
			}

        }

        private void OverwriteTCBuyHandler()
        {
            var upgradesScreen = Utils.FindObjectOfType<UpgradesScreen>();
            // Pressing buy now calls OnTCBuy in place of the screen's own handler.
            upgradesScreen.BuyButtonOverrideHandler = OnTCBuy;
        }
    }
}
