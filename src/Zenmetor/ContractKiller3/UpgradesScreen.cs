/*
 * Shows the upgrade tree for one upgradable item supplied through an
 * IUpgradableParameterInfoProvider. It draws a header, parameter rows, node plates placed by level
 * (x) and parameter row (y), a lock line and a buy panel. Init must run first because it sets
 * infoProvider, which almost every member reads; the class then supplies the TreeNodesScreen
 * overrides that build plates. A purchase runs OnBuyButtonPressed, then Env.play.TryToBuy, then
 * Buy, then infoProvider.Buy, and its completion callback refreshes lock state, plates, selection
 * and parameters; a watchdog expiry runs the same refresh. When UpgradeTier changes after either,
 * TierChangeReorganization hides, rebuilds and re-shows the plates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Gui.Messages;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Shop;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class UpgradesScreen : TreeNodesScreen, Message.ISubscriber, ButtonBuy.IReceiver, MessageWatchdogItemExpired.ISubscriber
    {
        public LabelLocalization Name;
        public LabelLocalization CategoryLabel;
        public LabelLocalization TierLabel;
        public ItemStarsPlate Stars;
        public Transform IconParent;
        public LabelLocalization PowerLabel;
        public LabelLocalization PowerTitleLabel;
        public Color PowerColor;
        public Color UpgradedPowerColor;

        public LabelLocalization UpgradeTitleLabel;

        public Transform LockLine;
        public UpgradeParameterPlate[] Parameters;

        public UpgradeInfoPlate UpgradeInfoPlate;
        public BaseTierUpgradePlate BaseTierUpgradePlate;

        /// <summary>
        /// One-shot hook: when set, the next buy press calls it instead of buying and then clears
        /// it.
        /// </summary>
        public System.Action BuyButtonOverrideHandler = null;

        /// <summary>
        /// Layout constants: a level's x is XOffset + XStep * level, and YOffset is added to a
        /// parameter row's local y to place plates on that row.
        /// </summary>
        public float XOffset = 149;
        public float XPadding = -15;
        public float XStep = 256;
        public float YOffset = -66;

        /// <summary>
        /// 1-based level from which upgrades are locked, computed by UpdateLockPlate; 0 means
        /// nothing is locked.
        /// </summary>
        private int _firstLockedLevel;
        /// <summary>
        /// Highest upgrade level of the current tier, hidden parameters included, set by
        /// InitParameters and tested against the lock in UpdateParametersLock.
        /// </summary>
        private int _maxLevel;
        private UpgradesIcon _icon;
        private UIAnimationList _lockLineAnimations = new UIAnimationList(8);
        /// <summary>
        /// Lets OnPlateClicked ignore a repeated click on the same plate; cleared on empty
        /// selection and before autoselect so the next click always goes through.
        /// </summary>
        private TreeNodePlate _lastClickedPlate = null;

        public IUpgradableParameterInfoProvider infoProvider { get; private set; }

        public string GetUpgradeableItemId()
        {
            return infoProvider.Id;
        }

        public TreeNodePlate GetPlateForUpgradeId(string upgradeId)
        {
            // Returns null when no plate carries that upgrade id.
            return _plates.Find(plate => plate.Ref.id == upgradeId);
        }

        public List<TreeNodePlate> GetPlatesForParameter(string parameterId)
        {
            // Every plate's Ref must be an UpgradeRef, since the cast result is dereferenced
            // directly.
            return _plates.FindAll(plate => (plate.Ref as UpgradeRef).parameter_id == parameterId);
        }

        /// <summary>
        /// The order below matters: UpdateLockPlate sets _firstLockedLevel and InitParameters sets
        /// _maxLevel before UpdateParametersLock reads them, and Populate fills _plates before the
        /// appear animations and autoselect walk them.
        /// </summary>
        public void Init(IUpgradableParameterInfoProvider provider)
        {
            Analytics.Calculator.SetWUS_USGUID();

            infoProvider = provider;

            InitItemIcon();

            PowerTitleLabel.nonLocalizedText = infoProvider.GetPowerName();
            UpgradeTitleLabel.nonLocalizedText = infoProvider.GetUpgradeScreenName();

            UpdateTopPlate();

            UpgradeInfoPlate.Init(this);
            UpdateLockPlate();
            InitParameters();
            Populate();
            ScrollView.ResetPosition();

            UpdateParametersLock();

            PlayPlatesAppearAnimations(null);
            AutoselectNextItem();

            // Matched by the Unsubscribe in OnDeactivate.
            GameMessenger.Get<MessageWatchdogItemExpired>().Subscribe(this);
        }

        private void Awake()
        {
            // Gathers the lock line's animations tagged "change"; UpdateParametersLock expects a
            // UIAnimationMoveAbsolute among them.
            _lockLineAnimations.PopulateFrom(LockLine.gameObject, true, a => a.id == "change");
        }

        /// <summary>
        /// Completion callback for TryToBuy. It reports a daily activity for the two matched
        /// category ids, then hands the purchase to the provider.
        /// </summary>
        public void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion)
        {
            GlucnDebug.LogDebug("upgrade weapons do count! item = " + item.category_id);
            switch (item.category_id)
            {
                case "b_u":
                    DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.upgrade_base);
                    break;
                case "w_u":
                    DailyActivitiesManager.Instance.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.upgrade_weapon);
                    break;
            }
            // Captured before the purchase so the callback can detect a tier change.
            var tierBefore = infoProvider.UpgradeTier;
            ProceedBuy(item, currency, price, withConversion, () =>
            {
                // Lock state is recomputed first because UpdateParametersLock depends on it;
                // re-applying the current selection refreshes the side panels against the new
                // plate states.
                UpdateLockPlate();
                UpdatePlates();
                SetSelection(GetSelection());
                UpdateParametersLock();
                BaseTierUpgradePlate.Refresh();
                UIButtonSound.PlaySound(UIButtonSound.ButtonSound.Buy);

                GameMessenger.Get<MessageItemBought>().Send(item.id, CountableItem.id(currency));

                var tierAfter = infoProvider.UpgradeTier;
                if (tierAfter != tierBefore)
                {
                    StartCoroutine(TierChangeReorganization());
                }
                Env.supplyCollector.UpdateBaseDescriptor();
                
                TreeNodePlate selection = GetSelection();
                // If the bought plate is now earned or nothing is selected, the next available
                // upgrade is selected after one second.
                if (selection == null || selection.State == TreeNodePlateState.EARNED)
                {
                    StartCoroutine(AutoselectNextItem(1));
                }
            });
        }
        
        public void ResetSelection()
        {
            SetSelection(null);
        }

        /// <summary>
        /// The expired id is a store item id, mapped to its upgrade. For a base upgrade shown
        /// through a BaseDescriptor the upgrade is added to the descriptor directly; then the same
        /// refresh as after a purchase runs, without sound, message or autoselect.
        /// </summary>
        public void OnWatchdogItemExpired(string itemId)
        {
            var storeItem = Env.play.reference.Get<StoreItemRef>(itemId);
            var upgrade = Env.play.reference.Get<UpgradeRef>(storeItem.Get_item_id());
            if (upgrade != null)
            {
                var tierBefore = infoProvider.UpgradeTier;
                if (upgrade is BaseUpgradeRef && infoProvider is BaseDescriptor)
                {
                    (infoProvider as BaseDescriptor).AddUpgrade(upgrade as BaseUpgradeRef);
                }
                UpdateLockPlate();
                UpdatePlates();
                SetSelection(GetSelection());
                UpdateParametersLock();
                BaseTierUpgradePlate.Refresh();
                var tierAfter = infoProvider.UpgradeTier;
                if (tierAfter != tierBefore)
                {
                    StartCoroutine(TierChangeReorganization());
                }
                Env.supplyCollector.UpdateBaseDescriptor();
            }
        }

        /// <summary>
        /// Buys the selected plate's store item. The selection must be non-null here, since its Ref
        /// is read directly.
        /// </summary>
        public void OnBuyButtonPressed(CountableItem.Type currency, int price)
        {
            if (BuyButtonOverrideHandler != null)
            {
                BuyButtonOverrideHandler();
                BuyButtonOverrideHandler = null;
                return;
            }

            StoreItemRef storeItem = Env.play.rules.GetStoreItemOf(GetSelection().Ref.id);
            // While the item is pending in the watchdog, the hard-currency price is replaced by
            // the cost of the remaining time. For example, 90.7 seconds left gives
            // GetConvertedHCPrice(time, 90), because the cast truncates.
            if (currency == CountableItem.Type.hc)
            {
                var item = Env.watchdog.GetItem(storeItem.id);
                if (item != null)
                {
                    price = Env.play.rules.GetConvertedHCPrice(CountableItem.Type.time, (int) (item.ExpirationTime - Env.serverTime.UtcNow).TotalSeconds);
                }
            }
            Env.play.TryToBuy(storeItem, currency, price, true, Buy);
        }

        public override void OnPlateClicked(TreeNodePlate plate)
        {
            if (_lastClickedPlate == plate)
            {
                return;
            }
            _lastClickedPlate = plate;
            // A locked plate is not selected; its info is shown with no store item.
            if (plate.State == TreeNodePlateState.LOCKED)
            {
                ResetSelection();
                UpgradeInfoPlate.ShowItemInfo(null, plate as UpgradeNodePlate, infoProvider);
            }
            else
            {
                SetSelection(plate);
            }
        }
		
		/// <summary>
		/// Recomputes the parameter rows, power text, buy panel and icon highlight for the new
		/// selection, or clears them when it is null.
		/// </summary>
		protected override void OnSelectionChanged(TreeNodePlate selectedPlate)
        {
            UpgradeRef upgradeRef = null;
            bool available = false;
            StoreItemRef storeItem = null;
            string parameterId = String.Empty;
            if (selectedPlate != null)
            {
                upgradeRef = selectedPlate.Ref as UpgradeRef;
                
                storeItem = Env.play.rules.GetStoreItemOf(upgradeRef.id);
                // A plate counts as available when it is purchasable or its store item is still
                // pending in the watchdog.
                available = selectedPlate.State == TreeNodePlateState.AVAILABLE ||
                            Env.watchdog.GetItem(storeItem.id) != null;

                parameterId = upgradeRef.parameter_id;
            }
            else
            {
                _lastClickedPlate = null;
            }
            UpdateParameters(upgradeRef, available);
            // The power increase preview is shown only for available upgrades.
            UpdatePower(available ? upgradeRef : null);
            UpdateBuyButtons(storeItem, selectedPlate);
            if (_icon != null)
            {
                // With no selection an empty parameter id is passed.
                _icon.Select(infoProvider.GetUpgradeParameterShortName(parameterId));
            }
        }

        protected override bool IsRefEarned(string id)
        {

            // An upgrade pending in the watchdog counts as earned, just like an owned one.
            return Env.play.rules.gameState.Inventory.HasUpgrade(id) || Env.watchdog.GetItem(Env.play.rules.GetStoreItemOf(id).id) != null;
        }

        protected override bool IsRefLocked(string id)
        {
            return Env.play.rules.IsUpgradeLocked(id);
        }

        protected override List<TreeNodeRef> GetRefs()
        {
            // Returns the item's upgrades of every tier; CreatePlate drops those from other tiers.
            return UpgradeRef.GetAll(Reference, infoProvider.Id).Cast<TreeNodeRef>().ToList();
        }

        protected override Vector3 GetNodeCoords(TreeNodeRef nodeRef)
        {
            var upgradeRef = nodeRef as UpgradeRef;
            // Uses the same position formula as the private CreatePlate.
            return new Vector3(GetLevelX(upgradeRef.level), GetParameterY(infoProvider.GetParameterType(upgradeRef.parameter_id)), 0);
        }

        protected override void Populate()
        {
            // Resets the tier plate so that only a tier upgrade met during this rebuild
            // initializes it again.
            BaseTierUpgradePlate.Init(this, null);
            base.Populate();
        }

        protected override TreeNodePlate CreatePlate(TreeNodeRef nodeRef)
        {
            var upgradeRef = nodeRef as UpgradeRef;
            // Only the provider's current tier gets plates; a tier-type base upgrade feeds
            // BaseTierUpgradePlate instead of becoming a node.
            if (infoProvider.UpgradeTier != upgradeRef.tier)
            {
                return null;
            }
            if (upgradeRef is BaseUpgradeRef && (upgradeRef as BaseUpgradeRef).parameter_type == BaseUpgradeRef.Type.tier)
            {
                BaseTierUpgradePlate.Init(this, upgradeRef);
                return null;
            }
            TreeNodePlate nodePlate = CreatePlate(upgradeRef.level, upgradeRef.parameter_id);
            nodePlate.Init(this, nodeRef);
            _plates.Add(nodePlate);
            return nodePlate;
        }

        protected override void DestroyPlate(TreeNodePlate plate)
        {
            plate.Remove();
        }

        protected override void OnDeactivate()
        {
            Analytics.Calculator.ClearWUS_USGUID();

            GameMessenger.Get<MessageWatchdogItemExpired>().Unsubscribe(this);

            ClearAll();
        }

        public override bool HasBottomBoard
        {
            get { return true; }
        }

        public override string TopPanelTitle
        {
            get { return infoProvider != null ? infoProvider.GetUpgradeScreenTitle() : string.Empty; }
        }

        public override BottomBoard.Category BottomBoardCategory
        {
            // Provider items in a bottom-board section belong to the Base category and have no
            // back button; all others use Home and show one.
            get { return infoProvider != null && infoProvider.IsBottomBoardSection() ? BottomBoard.Category.Base : BottomBoard.Category.Home; }
        }

        public override bool IsCached()
        {
            return true;
        }

        /// <summary>
        /// Yields "baseUpgrade" or "weaponUpgrade", or "Upgrade" with no provider.
        /// </summary>
        public override string GetScreenName()
        {
            string result;
            if (infoProvider != null)
            {
                result = infoProvider is BaseDescriptor ? "base" : "weapon";
            }
            else
            {
                result = string.Empty;
            }
            return result + "Upgrade";
        }

        public override bool HasBackButton
        {
            get { return infoProvider == null || !infoProvider.IsBottomBoardSection(); }
        }



        /// <summary>
        /// The provider performs the purchase and invokes finishBuyProcedure on completion.
        /// </summary>
        protected void ProceedBuy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, System.Action finishBuyProcedure)
        {
			infoProvider.Buy(item, currency, price, withConversion, finishBuyProcedure);
        }
		#region Protected methods

        /// <summary>
        /// Finds the parameter row whose Type matches. For example, a row at local y -100 gives -66
        /// + -100 = -166. An unknown type gives 0.
        /// </summary>
        protected float GetParameterY(string type)
        {
            foreach (UpgradeParameterPlate plate in Parameters)
            {
                if (plate.Type == type)
                {
                    return YOffset +plate.transform.localPosition.y;
                }
            }
            return 0;
        }

		#endregion

		#region Private methods

        /// <summary>
        /// Hides all rows, then fills them in order with the distinct non-hidden parameter ids of
        /// the current tier, in first-appearance order. Ids beyond the array length are dropped,
        /// and unused rows stay hidden.
        /// </summary>
        private void InitParameters()
        {
            _maxLevel = 0;

            Array.ForEach(Parameters, p => p.gameObject.SetActive(false));

            var upgradeTier = infoProvider.UpgradeTier;
            var upgrades = Reference.GetAll<UpgradeRef>().FindAll(
                u => u.upgradable_item_id == infoProvider.Id && u.tier == upgradeTier);

            foreach (var upgrade in upgrades)
            {
                if (upgrade.level > _maxLevel)
                {
                    _maxLevel = upgrade.level;
                }
            }

            List<string> parameters = upgrades.Where(u => !Env.play.IsUpgradeHidden(u)).
                Select(u => u.parameter_id).Distinct().ToList();
            for (int i = 0; i < Parameters.Length; i++)
            {
                if (parameters.Count > 0)
                {
                    UpgradeParameterPlate plate = Parameters[i];
                    plate.gameObject.SetActive(true);
                    plate.Init(infoProvider, parameters.First());
                    parameters.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
        }

        private void UpdateParameters(UpgradeRef upgradeRef, bool available)
        {
            foreach (var plate in Parameters)
            {
                if (plate.gameObject.activeSelf)
                {
                    if (upgradeRef != null && plate.Id == upgradeRef.parameter_id)
                    {
                        // The selected parameter previews the upgrade's value only when it is
                        // available, otherwise 0.
                        plate.Select(available ? upgradeRef.parameter_value : 0);
                    }
                    else
                    {
                        plate.Unselect();
                    }
                    plate.UpdateValue();
                }
            }
        }

        /// <summary>
        /// Shows the item's power. For an available upgrade it appends the increase in
        /// UpgradedPowerColor; for example, power 120 with an upgrade of 15 renders "120", the
        /// color tag, then "+15".
        /// </summary>
        private void UpdatePower(UpgradeRef upgradeRef)
        {
            int power = Env.play.GetPower(infoProvider);
            if (upgradeRef != null)
            {
                PowerLabel.nonLocalizedText = string.Format("{0}{2}+{1}", power, upgradeRef.power, UIUtil.ToNGUIString(UpgradedPowerColor));
            }
            else
            {
                PowerLabel.nonLocalizedText = power.ToString();
            }

            // Blink and pulse animations run only at a UI animation LOD above zero;
            // AddMissingComponent reuses existing components on repeat calls.
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                UIAnimationPresets.SetupPresetSmallBlink(NGUITools.AddMissingComponent<UIAnimationShaderDistortionTextureLabel>(PowerLabel.gameObject)).ForcePlay();
                NGUITools.AddMissingComponent<UIAnimationAlpha>(PowerTitleLabel.gameObject).
                    Setup(1, 0.7f, 0, 0.25f, EasingType.Linear).SetLoopParameters(true).ForcePlay();
            }
        }

        private void UpdateBuyButtons(StoreItemRef storeItem, TreeNodePlate selectedPlate)
        {
            if (storeItem != null)
            {
                UpgradeNodePlate plate = selectedPlate as UpgradeNodePlate;
                UpgradeInfoPlate.ShowItemInfo(storeItem, plate, infoProvider);
            }
            else
            {
                UpgradeInfoPlate.Hide();
            }
        }

        private void UpdateTopPlate()
        {
            // The three header labels animate with staggered delays of 0.3, 0.7 and 0.5 seconds.
            UIAnimationPresets.SetTextAndAnimate(Name, infoProvider.GetLocalizedName(), 0.4f, 0.3f);
            UIAnimationPresets.SetTextAndAnimate(CategoryLabel, infoProvider.GetCategoryName(), 0.4f, 0.7f);
            UIAnimationPresets.SetTextAndAnimate(TierLabel, infoProvider.GetTierName(), 0.4f, 0.5f);
            Stars.SetCount(infoProvider.Tier);
        }

        /// <summary>
        /// UpgradeCounts holds the required number of bought upgrades per level step; the first
        /// count above the bought number marks the lock. For example, with counts [0, 3, 6] and 4
        /// bought, index 2 is first, so _firstLockedLevel is 3. If no count exceeds, it stays 0. A
        /// requirements entry must exist for this item and tier.
        /// </summary>
        private void UpdateLockPlate()
        {
            string storeItemId = infoProvider.Id;
            int playerTier = infoProvider.UpgradeTier;
            int upgradeLevel = Env.play.rules.GetUpgradesNumber(storeItemId);
            UpgradeRequirementsRef upgradeRequirementsRef = Reference.GetAll<UpgradeRequirementsRef>().Find(
                r => (r.upgradable_item_id == storeItemId) && (r.upgrade_tier == playerTier));
            _firstLockedLevel = 0;
            for (int i = 0; i < upgradeRequirementsRef.UpgradeCounts.Count; i++)
            {
                int count = upgradeRequirementsRef.UpgradeCounts[i];
                if (count > upgradeLevel)
                {
                    _firstLockedLevel = i + 1;
                    break;
                }
            }
        }

        private void InitItemIcon()
        {
            // Drops the previous icon so a rebuild after a tier change does not stack icons.
            if (_icon != null)
            {
                Destroy(_icon.gameObject);
            }
            string path = infoProvider.GetUpgradeIconPath();
            if (!string.IsNullOrEmpty(path))
            {
                _icon = Utils.LoadAndInstantiate(path).GetComponent<UpgradesIcon>();
                Utils.PlaceUnder(_icon.gameObject, IconParent);
                infoProvider.SetupUpgradeIcon(_icon);
                if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
                {
                    // The icon fades in over 0.5 seconds when UI animations are enabled.
                    IconParent.gameObject.AddMissingComponent<UIAnimationAlphaPanel>().
                        Setup(0, 1, 0, 0.5f, EasingType.Linear).Play();
                }
            }
        }

        private UpgradeNodePlate CreatePlate(int level, string parameterId)
        {
            UpgradeNodePlate plate = UpgradeNodePlate.Create();
            Utils.PlaceUnder(plate.gameObject, NodesParent);
            plate.transform.localPosition = new Vector3(GetLevelX(level), GetParameterY(infoProvider.GetParameterType(parameterId)), 0);
            // Links the plate to the scroll view so dragging on a plate scrolls the tree.
            plate.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            return plate;
        }

        private void UpdateParametersLock()
        {
            LockLine.gameObject.SetActive(false);
            // The line shows only when _maxLevel is at or past a nonzero _firstLockedLevel.
            LockLine.gameObject.SetActive(IsLevelLocked(_maxLevel));
            _lockLineAnimations.Stop();

            float lockX = GetLockX();
            // The line slides only when it is more than one unit away from its target x.
            if (Mathf.Abs(LockLine.localPosition.x - lockX) > 1)
            {
                UIAnimationMoveAbsolute anim = _lockLineAnimations.Find(
                    a => a is UIAnimationMoveAbsolute) as UIAnimationMoveAbsolute;
                anim.Setup(LockLine.localPosition, new Vector2(lockX, LockLine.localPosition.y), 0.4f, 0.4f, EasingType.CircularOut);
                _lockLineAnimations.Play();
            }
        }

        private TreeNodePlate GetSelection()
        {
            return _plates.Find(plate => plate.Selected);
        }

        /// <summary>
        /// Returns the highest level among the plates for the parameter, or -1 when it has none.
        /// </summary>
        private int GetMaxParameterUpgrade(string parameterId)
        {
            int maxLevel = -1;
            foreach (TreeNodePlate plate in _plates)
            {
                var upgrade = plate.Ref as UpgradeRef;
                if (upgrade.parameter_id == parameterId && upgrade.level > maxLevel)
                {
                    maxLevel = upgrade.level;
                }
            }
            return maxLevel;
        }

        private bool IsLevelLocked(int level)
        {
            // For example, with _firstLockedLevel 3, levels 3 and above are locked; 0 locks
            // nothing.
            return _firstLockedLevel > 0 && !(level < _firstLockedLevel);
        }

        /// <summary>
        /// Places the line midway between the last open level and the first locked one, shifted by
        /// XPadding. With the defaults and a first locked level of 3, 149 - 15 + 256 * 2 + 128 =
        /// 774, which lies between level 2 at 661 and level 3 at 917.
        /// </summary>
        private float GetLockX()
        {
            return XOffset + XPadding + XStep * (_firstLockedLevel - 1) + XStep / 2f;
        }

        private float GetLevelX(int level)
        {
            return XOffset + XStep * level;
        }

        /// <summary>
        /// Scales each plate up from near zero, staggered by 0.02 seconds; the caller can pass a
        /// list to wait on these animations.
        /// </summary>
        private void PlayPlatesAppearAnimations(UIAnimationList anims)
        {
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                float delay = 0;
                foreach (var plate in _plates)
                {
                    Zenmetor.UIAnimation.UIAnimation showAnim = NGUITools.AddMissingComponent<UIAnimationScaleAbsolute>(plate.gameObject).
                        Setup(0.001f, 1, delay, 0.3f, EasingType.CircularOut).SetSkipFrame(2).ForcePlay();
                    showAnim.destroyOnFinish = true;
                    if (anims != null)
                    {
                        anims.Add(showAnim);
                    }

                    delay += 0.02f;
                }
            }
        }

        private void AutoselectNextItem()
        {
            // A tutorial flag turns autoselection off.
            if (TutorialProps.SkipAutoselectUpgrade)
            {
                return;
            }
            StartCoroutine(AutoselectNextItem(0));
        }

        /// <summary>
        /// Aborts if the selection changed during the delay, so a player's own pick is never
        /// overridden.
        /// </summary>
        private IEnumerator AutoselectNextItem(float delay)
        {
            var wasSelected = GetSelection();
            yield return new WaitForSeconds(delay);
            if (GetSelection() != wasSelected)
            {
                yield break;
            }

            // Sorting by level * 100000 - y picks the lowest level first, then the topmost row.
            // For example, level 1 at y -66 scores 100066, level 1 at y -200 scores 100200, and
            // any level 2 plate scores at least 200000.
            TreeNodePlate nextPlate = _plates.Where(p => (p.State == TreeNodePlateState.AVAILABLE))
                .OrderBy(p => (p.Ref as UpgradeRef).level * 100000 - p.transform.localPosition.y)
                .FirstOrDefault();
            _lastClickedPlate = null;
            SetSelection(nextPlate);
        }

        /// <summary>
        /// Rebuilds the tree for the new tier. Plates first shrink away, staggered by 0.01 seconds,
        /// and the coroutine waits frame by frame until they finish; at LOD 0 this step is skipped.
        /// It then repopulates, resets the scroll, reloads the icon and header, plays the appear
        /// animations, waits for them, and autoselects.
        /// </summary>
        IEnumerator TierChangeReorganization()
        {
            WaitForEndOfFrame w = new WaitForEndOfFrame();
            UIAnimationList anims = new UIAnimationList(64);
            
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                float delay = 0;
                foreach (var plate in _plates)
                {
                    Zenmetor.UIAnimation.UIAnimation hideAnim = NGUITools.AddMissingComponent<UIAnimationScaleAbsolute>(plate.gameObject).
                        Setup(1, 0.001f, delay, 0.3f, EasingType.CircularOut).ForcePlay();
                    hideAnim.destroyOnFinish = true;
                    anims.Add(hideAnim);
                    delay += 0.01f;
                }

                while (anims.IsPlaying())
                {
                    yield return w;
                }
            }

            anims.Clear();

            Populate();
            ScrollView.ResetPosition();

            InitItemIcon();

            UpdateTopPlate();

            PlayPlatesAppearAnimations(anims);

            while (anims.IsPlaying())
            {
                yield return w;
            }
            
            AutoselectNextItem();
        }

        #endregion
    }
}
