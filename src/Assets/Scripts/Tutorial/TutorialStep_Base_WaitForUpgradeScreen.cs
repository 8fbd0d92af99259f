/*
 * Step that completes when an upgrades screen opens for the equipped base unit set. OnStart
 * subscribes to BaseScreen.OnScreenOpened, focuses the bottom board Base button, points the arrow
 * at it one frame later and checks the current screen at once. Each screen check also shows a hint
 * when the landing screen is passed in. OnFinish reports analytics, removes the focus and
 * unsubscribes.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Base_WaitForUpgradeScreen : TutorialStep 
    {
        private bool _baseUpgradeScreenOpened;

        protected override void OnStart()
        {
            _baseUpgradeScreenOpened = false;

            BaseScreen.OnScreenOpened += OnScreenOpened;
            ScreensManager.Instance.BottomBoard.UpdateLocks();

            TutorialBottomBoard.SetButtonFocus(TutorialBottomBoard.Button.Base, true);
            DelayedCall.ExecuteOnNextFrame(() => hud.Arrow.PointAtCenter(TutorialBottomBoard.GetButtonWidget(TutorialBottomBoard.Button.Base)));
            // Checks the screen already showing, since the subscription only reports screens
            // opened after this point.
            UpdateScreen(ScreensManager.Instance.GetCurrentScreen());
        }

        protected override void OnFinish()
        {
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.TUI_BASE_UPGRADE);

            TutorialBottomBoard.SetButtonFocus(TutorialBottomBoard.Button.Base, false);
            BaseScreen.OnScreenOpened -= OnScreenOpened;
        }

        protected override bool IsComplete()
        {
            return _baseUpgradeScreenOpened;
        }

        private void OnScreenOpened(BaseScreen screen)
        {
            UpdateScreen(screen);
        }

        private void UpdateScreen(BaseScreen screen)
        {
            if (screen is LandingScreen)
            {
                hud.Message.ShowLocalized("LID_TM_TAP_BASE_DEFENCE");
            }

            var upgradeScreen = screen as UpgradesScreen;
            if (upgradeScreen)
            {
                // An upgrades screen for any other item leaves the flag false.
                var unit = upgradeScreen.GetUpgradeableItemId();
                var baseUnitInInventory = Env.play.rules.gameState.Inventory.GetEquippedBaseUnitSet();
                if (unit == baseUnitInInventory)
                {
                    _baseUpgradeScreenOpened = true;
                }
            }
        }
    }
}
