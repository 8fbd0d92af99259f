/*
 * Step that steers the player to the base upgrade's plate on the upgrades screen and completes
 * when that screen raises SelectionChangedEvent. OnStart stores the TutorialColliders state and
 * finds the plate for the base upgrade id. It makes the plate's glow widget blink, points the
 * arrow at its fill widget and re-enables the plate's collider. OnFinish undoes the subscription,
 * the blinking and the collider state, then reports TUI_BASE_UPGRADE_LVL.
 */
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_Base_TapStat : TutorialStep
    {
        /// <summary>
        /// Paths below the plate's transform, resolved with Transform.Find. The glow widget blinks
        /// and the fill widget anchors the arrow.
        /// </summary>
        private const string BLINKING_WIDGET_PATH = "Content/AvailableGroup/Glow";
        private const string ARROW_WIDGET_PATH = "Content/AvailableGroup/Fill";

        private bool _statSelectionChanged;
        private object _storedCollidersState;
        private Transform _widgetTransform;
        private UpgradesScreen _upgradesScreen;

        protected override void OnStart()
        {
            // Taken before the plate setup, so the plate collider enabled in FocusOnTreeNodePlate
            // is switched on after the disable.
            _storedCollidersState = TutorialColliders.Disable();

            _upgradesScreen = Utils.FindObjectOfType<UpgradesScreen>();
            SetupUpgradeScreen(_upgradesScreen);

            _statSelectionChanged = false;
            _upgradesScreen.SelectionChangedEvent += OnSelectionChanged;

            StoryDialog.Create("LID_STORY_BASE_UPGRADE_TITLE", "LID_STORY_BASE_UPGRADE_TEXT");

        }

        protected override void OnFinish()
        {
            TutorialColliders.Restore(_storedCollidersState);
            _upgradesScreen.SelectionChangedEvent -= OnSelectionChanged;
            // _widgetTransform is assigned during OnStart, so this relies on OnStart having run.
            UIAnimationPresets.StopTutorialBlinking(_widgetTransform.GetComponent<UIWidget>());
            Env.gameAnalytics.tutorial.Process(TutorialAnalytics.Step.TUI_BASE_UPGRADE_LVL);
        }

        protected override bool IsComplete()
        {
            return _statSelectionChanged;
        }

        private void OnSelectionChanged()
        {
            _statSelectionChanged = true;
        }

        private void SetupUpgradeScreen(UpgradesScreen screen)
        {
            var upgradePlate = GetBaseUpgradePlate(screen);
            FocusOnTreeNodePlate(upgradePlate);
            UpdateTopBoardCurrency(upgradePlate);
        }

        /// <summary>
        /// Writes the upgrade's TC price into the top board label only when the player holds less
        /// TC than that price. For example, with a price of 50 and 20 held the label reads 50,
        /// while with 80 held it is left alone.
        /// </summary>
        private static void UpdateTopBoardCurrency(TreeNodePlate upgradeNodePlate)
        {
            var upgradeRef = upgradeNodePlate.Ref as Model.BaseUpgradeRef;
            
            var storeItem = Env.play.rules.GetStoreItemOf(upgradeRef.id);
            var successPriceTC = storeItem.price_TC;
            int playerTC = Env.play.rules.gameState.Inventory.ThirdCurrency;

            if(playerTC < successPriceTC)
            {
                ScreensManager.Instance.TopBoard.ThirdCurrencyLabel.nonLocalizedText = successPriceTC.ToString();
            }
        }

        private TreeNodePlate GetBaseUpgradePlate(UpgradesScreen screen)
        {
            return  screen.GetPlateForUpgradeId(Game.Server.PlayRulesTutorial.GetBaseUpgrade(Env.play.reference));
        }

        private void FocusOnTreeNodePlate(TreeNodePlate nodePlate)
        {
            _widgetTransform = nodePlate.transform.Find(BLINKING_WIDGET_PATH);
            UIAnimationPresets.StartTutorialBlinking(_widgetTransform.GetComponent<UIWidget>());
            hud.Arrow.PointAt(nodePlate.transform.Find(ARROW_WIDGET_PATH).GetComponent<UIWidget>(), UIWidget.Pivot.BottomRight);

            nodePlate.collider.enabled = true; // This is not enabled by default
        }
    }
}
