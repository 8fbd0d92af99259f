/*
 * Runs the home screen. Each time it opens, it rebuilds one weapon plate for each type in
 * DisplayedTypes from the equipped inventory, refreshes the top-left buttons, the supply bar and
 * the base panel, and subscribes to supply and base-upgrade messages; it drops these subscriptions
 * on deactivation. The tab control hooked up in Awake calls Select, which shows only the plates
 * that belong to the chosen tab. Collecting supply goes through OnCollectFausets, which first runs
 * any one-time action set from outside, then asks the play layer to collect and animates crystal
 * icons flying to the top board in the callback. _isWaitingCollect blocks repeated requests until
 * OnSupplyChanged, which also runs on each activation, clears it.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;
using System.Linq;
using Zenmetor.SoundManager;
using Zenmetor.UIAnimation;
using NGUIControlsLibrary;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.ContractKiller3
{
    public class LandingScreen : BaseScreen, Message.ISubscriber, MessageBaseUpgraded.ISubscriber, MessageSupplyChanged.ISubscriber
    {
        /// <summary>
        /// Number of Update calls that must pass after an activation during a tutorial before
        /// _initialized becomes true; outside a tutorial the counter starts at 0, so the first
        /// Update sets it.
        /// </summary>
        private const int FRAMES_BEFORE_INIT_IN_TUTORIAL = 5;

        public GameObject WeaponPlatePrefab;
        public GameObject WeaponPlateEmptyPrefab;
        public LabelLocalization NetworkStatus;
        public GameObject WeaponPanel;
        public Transform WeaponPositionLeft;
        public Transform WeaponPositionRight;

        public UISlider faucetsBar;
        public LabelLocalization faucetsCountLabel;
        public LabelLocalization perHourSpeedLabel;

        public Transform baseIconOffset;
        public LabelLocalization BaseNameLabel;
        public LabelLocalization BaseTierLabel;
        public ItemStarsPlate BaseStarsPlate;
        public UIButton BaseUpgradeButton;
        public LabelLocalization BasePowerLabel;

        public LimitedTimeOfferPlate LTOPlate;
        public GameObject SpecialEventPlate;

        public GameObject SupplyBadge;
        public LabelLocalization SupplyBadgeLabel;

        public GameObject HelpShiftBadge;
        public LabelLocalization HelpShiftBadgeLabel;

        public GameObject ThirdCurrencyIcon;

        public UIGrid TopLeftUIGrid;
        public GameObject NoticeButton;

		public GameObject MealsButton;
		
		public GameObject NormalDailyBonusButton;
		public GameObject EventDailyBonusButton;
		public GameObject ActivitiesButton;
		public GameObject AchievementsButton;

        /// <summary>
        /// Holds at most one plate for each type in DisplayedTypes, because OnActivate removes and
        /// destroys a type's old plate before it adds the new one. GetPlateForType searches this
        /// list.
        /// </summary>
        private List<BaseWeaponPlate> _weaponPlates = new List<BaseWeaponPlate>();
        private TabControl _tabControl;
        /// <summary>
        /// Kept between activations so OnActivate can reselect the same tab; it stays null until
        /// Select runs for the first time.
        /// </summary>
        private TabButton _lastSelectedTabButton;
        /// <summary>
        /// Set to true when a collect request is sent and back to false in OnSupplyChanged; while
        /// it is true, further taps start no new request.
        /// </summary>
        private bool _isWaitingCollect;
        private BaseDescriptor _baseDescription;
        private GameObject _weaponTypeIcon;
        /// <summary>
        /// Set through SetOneTimeCollectAction; OnCollectFausets invokes it on the next tap and
        /// then clears it, so it runs once.
        /// </summary>
        private System.Action _oneTimeCollectAction;

        private int _framesBeforeInit = 0;
        private bool _initialized = false;

        /// <summary>
        /// Only these four types get a plate slot, and plates are built in this order; equipped
        /// weapons of any other type get no plate.
        /// </summary>
        static readonly List<WeaponType> DisplayedTypes = new List<WeaponType>()
            {WeaponType.Assault, WeaponType.Sniper, WeaponType.Energy, WeaponType.Heavy};

        public override string TopPanelTitle
        {
            get { return "LID_LANDING_SCREEN_TITLE"; }
        }

        public override BottomBoard.Category BottomBoardCategory
        {
            get { return BottomBoard.Category.Home; }
        }

        /// <summary>
        /// Overrides BaseScreen's default of false.
        /// </summary>
        public override bool IsCached()
        {
            return true;
        }

        protected override void OnActivate()
        {
            Env.playTime.ResetTimeScale();
            SupplyBadgeLabel.nonLocalizedText = "!";

            // Plates are rebuilt only after game services have started; until then, any existing
            // plates are left as they are.
            if (Env.flags.Has(EnvFlags.GameServicesStarted))
            {
                // Materialized once because the ids are scanned again for each displayed type.
                List<string> ids = Env.play.rules.gameState.Inventory.GetEquippedWeaponIds().ToList();

                foreach (WeaponType type in DisplayedTypes)
                {
                    // The old plate is detached and destroyed at once, rather than at the end of
                    // the frame, so it does not stay under the position transform next to its
                    // replacement.
                    BaseWeaponPlate existingPlate = GetPlateForType(type);
                    if (existingPlate != null)
                    {
                        _weaponPlates.Remove(existingPlate);
                        existingPlate.gameObject.transform.parent = null;
                        DestroyImmediate(existingPlate.gameObject);
                    }

                    PlayerWeaponRef equippedWeapon = null;
                    // The first equipped id whose weapon has this type wins, and later matches are
                    // ignored; when none matches, an empty-slot plate for the type is built
                    // instead.
                    foreach (string id in ids)
                    {
                        PlayerWeaponRef weapon = Env.play.reference.Get<PlayerWeaponRef>(id);
                        if (weapon.type == type)
                        {
                            equippedWeapon = weapon;
                            break;
                        }
                    }

                    GameObject plate = null;
                    if (equippedWeapon != null)
                    {
                        // weapon is not null
                        plate = Utils.Instantiate(WeaponPlatePrefab);
                        WeaponPlate weaponPlate = plate.GetComponent<WeaponPlate>();
                        weaponPlate.Init(equippedWeapon);
                        weaponPlate.OnActivate();
                        _weaponPlates.Add(weaponPlate);
                    }
                    else
                    {
                        // weapon is null
                        plate = Utils.Instantiate(WeaponPlateEmptyPrefab);
                        WeaponPlateEmpty weaponPlateEmpty = plate.GetComponent<WeaponPlateEmpty>();
                        weaponPlateEmpty.Init(type);
                        _weaponPlates.Add(weaponPlateEmpty);
                    }

                    // Sniper and Energy plates go to the left position; all other types go to the
                    // right (see GetPositionForWeaponType).
                    Utils.PlaceUnderAndApplyLayer(plate, GetPositionForWeaponType(type));
                }
            }

            // Update TabControl
            _tabControl.SelectItem(_lastSelectedTabButton ?? _tabControl.Items.FirstOrDefault(), true, true);

            NoticeButton.SetActive(NoticeManager.Instance.Notices.Count > 0);

            MealsButton.SetActive(false);

            // Shown only when both online flags hold and a meal is available; FirstAvailableMeal
            // is called once for the check and again for the assignment.
            if(Boot.online && Env.Online && ServerConfigs.FirstAvailableMeal() != null)
            {
                MealsDialog.PrepareMeals_byCheat();
                MealsButton.SetActive(true);
                MealsDialog.meal = ServerConfigs.FirstAvailableMeal();
            }

			GlucnAchievementsManager.Init();

			// Hidden when there are no normal bonuses or NeedGetNow reports true; otherwise shown
			// only while CheckNormalBonusState returns false for the normal group.
			if (DailyBonusManager.Instance.normalDailyBonus.Count == 0 || EnvComponent.Instance.NeedGetNow()) {
                NormalDailyBonusButton.SetActive(false);
			} else {
				NormalDailyBonusButton.SetActive(!DailyBonusManager.Instance.CheckNormalBonusState(Configs.DailyBonus.BONUS_GROUP_NORMAL));
			}

			if (DailyBonusManager.Instance.eventBonus != null) 
			{
				// Needs an event with at least one bonus entry and NeedGetNow false; the
				// activities button below follows the same NeedGetNow rule.
				EventDailyBonusButton.SetActive(DailyBonusManager.Instance.eventBonus.eventDailyBonus.Count > 0 && !EnvComponent.Instance.NeedGetNow());
			}
			else
			{
				EventDailyBonusButton.SetActive(false);
			}

			ActivitiesButton.SetActive(DailyActivitiesManager.Instance.activities.Count > 0 && !EnvComponent.Instance.NeedGetNow());

            // The bool cast uses Unity's object test, so an unassigned or destroyed grid is
            // skipped; the grid is repositioned after the buttons above have been toggled.
            if((bool)TopLeftUIGrid)
            {
                TopLeftUIGrid.Reposition();
            }

            // The slide-in and fade run only when the UI animation level is above 0;
            // AddMissingComponent reuses the components added on earlier activations.
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                WeaponPanel.AddMissingComponent<UIAnimationMoveHere>().
                    Setup(1500f, 0, 0, 0.5f, EasingType.CircularOut).SetSkipFrame(2).ForcePlay();

                WeaponPanel.AddMissingComponent<UIAnimationAlphaPanel>().
                    Setup(0.5f, 1, 0.4f, 0.3f, EasingType.Linear).SetSkipFrame(2).ForcePlay();
            }

            // Refreshes once right away, then subscribes so later changes arrive as messages; the
            // base panel below follows the same pattern.
            OnSupplyChanged();
            GameMessenger.Get<MessageSupplyChanged>().Subscribe(this);

            OnBaseUpgraded();
            GameMessenger.Get<MessageBaseUpgraded>().Subscribe(this);

            SetHelpShiftNotification();

            Env.offers.TryShowLimitedTimeOfferPopup();

            Env.play.TryToShowCVAOffer();

            // Restarts the init countdown on every activation: 0 normally, or
            // FRAMES_BEFORE_INIT_IN_TUTORIAL (5) while a tutorial is in progress.
            _initialized = false;
            _framesBeforeInit = 0;

            if(TutorialProps.InProgress)
            {
                _framesBeforeInit = FRAMES_BEFORE_INIT_IN_TUTORIAL;
            }

            BaseUpgradeButton.SetEnabled(!TutorialProps.BaseUpgradeLocked);
        }

        protected override void OnDeactivate()
        {
            // OnDestroy also calls this, so a screen destroyed while active leaves no
            // subscriptions behind.
            GameMessenger.UnsubscribeFromAll(this);
        }

        void OnDestroy()
        {
            OnDeactivate();
        }

        /// <summary>
        /// Clears the waiting flag so the next tap can collect again, animates the bar to
        /// supplyPercent and shows the count as collected/cap, for example "3/10". The badge
        /// appears only when the supply is full and the tutorial does not lock the collect
        /// promotion.
        /// </summary>
        public void OnSupplyChanged()
        {
            _isWaitingCollect = false;

            UIAnimationPresets.SetValueAndAnimate(faucetsBar, Env.supplyCollector.supplyPercent);
            faucetsCountLabel.nonLocalizedText = string.Format("{0}/{1}", Env.supplyCollector.collectedCount, Env.supplyCollector.supplyCap);
            perHourSpeedLabel.nonLocalizedText = string.Format("{0}", Env.supplyCollector.supplyRestoreSpeed);

            SupplyBadge.SetActive(Env.supplyCollector.full && !TutorialProps.CollectSupplyPromotionLocked);
        }

        /// <summary>
        /// Reloads the equipped base descriptor and refreshes the icon, labels and stars from it.
        /// </summary>
        public void OnBaseUpgraded()
        {
            _baseDescription = Env.play.GetEquippedBaseDescriptor();

            if (baseIconOffset != null)
            {
                Transform icon = baseIconOffset.childCount > 0 ? baseIconOffset.GetChild(0) : null;

                // The icon is named "tier" plus UpgradeTier and is replaced only when that name
                // changes. For example, going from upgrade tier 2 to 3 destroys "tier2" and loads
                // a new "tier3" reset to the local origin; only the first child is checked.
                if (icon == null || icon.name != "tier" + _baseDescription.UpgradeTier)
                {
                    if (icon != null)
                    {
                        UnityEngine.GameObject.Destroy(icon.gameObject);
                    }

                    icon = Utils.LoadAndInstantiate(_baseDescription.GetUpgradeIconPath()).transform;
                    icon.parent = baseIconOffset;
                    icon.localPosition = Vector3.zero;
                    icon.localRotation = Quaternion.identity;
                    icon.localScale = Vector3.one;
                    icon.name = "tier" + _baseDescription.UpgradeTier;
                }
            }

            BaseNameLabel.nonLocalizedText = _baseDescription.GetLocalizedName();
            BaseTierLabel.nonLocalizedText = _baseDescription.GetTierName();
            BasePowerLabel.nonLocalizedText = Env.play.GetPower(_baseDescription).ToString();

            // The star count uses Tier, while the icon above is keyed on UpgradeTier.
            BaseStarsPlate.SetCount(_baseDescription.Tier);
        }

        /// <summary>
        /// Remembers the button, then shows each existing plate whose type belongs to this button
        /// and hides the rest; the types are chosen by the button GameObject's name.
        /// </summary>
        public void Select(TabButton button)
        {
            _lastSelectedTabButton = button;
            List<WeaponType> types = GetWeaponTypesForButton(button.gameObject.name);
            foreach (WeaponType type in DisplayedTypes)
            {
                BaseWeaponPlate plate = GetPlateForType(type);
                if (plate != null)
                    plate.gameObject.SetActive(types.Contains(type));
            }
        }

        /// <summary>
        /// Returns the first plate with this type, or null when that slot has not been built.
        /// </summary>
        public BaseWeaponPlate GetPlateForType(WeaponType type)
        {
            foreach (BaseWeaponPlate plate in _weaponPlates)
            {
                if (plate.WeaponType == type)
                {
                    return plate;
                }
            }
            return null;
        }

        public void SetOneTimeCollectAction(Action oneTimeCollectAction)
        {
            _oneTimeCollectAction = oneTimeCollectAction;
        }

        void Update()
        {
            if (!_initialized)
            {
                // Pre-decrement: with a tutorial count of 5, the fifth Update after activation
                // brings it to 0 and sets _initialized; a count of 0 becomes -1 on the first
                // Update.
                if (--_framesBeforeInit <= 0)
                {
                    _initialized = true;
                }
            }
        }

        /// <summary>
        /// Sniper and Energy go left; Assault, Heavy and any other type go right.
        /// </summary>
        private UnityEngine.Transform GetPositionForWeaponType(WeaponType type)
        {
            switch (type)
            {
                case WeaponType.Sniper:
                case WeaponType.Energy:
                    return WeaponPositionLeft;
                default:
                    return WeaponPositionRight;
            }
        }

        /// <summary>
        /// "ButtonPrimary" maps to Sniper and Assault, and any other name maps to Energy and Heavy,
        /// so each tab shows one left plate and one right plate.
        /// </summary>
        private List<WeaponType> GetWeaponTypesForButton(string buttonName)
        {
            switch (buttonName)
            {
                case "ButtonPrimary":
                    return new List<WeaponType>() {WeaponType.Sniper, WeaponType.Assault};
                default:
                    return new List<WeaponType>() {WeaponType.Energy, WeaponType.Heavy};
            }
        }

        private void PlaySupplyCollectAnimation(int crystals)
        {
            // The cap is applied before the quality check, so at most 10 icons ever fly.
            crystals = Mathf.Min(crystals, 10);

            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod <= 0) return;

            Transform parent = ScreensManager.Instance.TopBoard.transform;
            GameObject original = ScreensManager.Instance.TopBoard.ThirdCurrencyIcon;

            // Both ends are converted into the top board's local space, because the clones are
            // parented there.
            Vector3 start = parent.InverseTransformPoint(this.ThirdCurrencyIcon.transform.position);
            Vector3 target = parent.InverseTransformPoint(original.transform.position);
            // Spreads the start delays so the last icon starts at delay 1. For example, 5 crystals
            // give delta 0.25 and delays 0, 0.25, 0.5, 0.75 and 1; a single crystal uses delta 1
            // and only delay 0.
            float delta = Mathf.Min(1f / Mathf.Max(crystals - 1, 1));

            for (int i = 0; i < crystals; ++i)
            {
                float delay = i * delta;
                // Each clone of the top board icon fades in, moves and shrinks from 1.25 to 1
                // starting 0.1 after its delay, then fades out from delay + 0.7 and destroys
                // itself when that fade ends.
                GameObject icon = Instantiate(original) as GameObject;
                Utils.PlaceUnder(icon, parent);

                icon.AddComponent<UIAnimationMoveAbsolute>().Setup(start, target, delay + 0.1f, 0.8f, EasingType.ExponentialOut).Play();
                icon.AddComponent<UIAnimationScaleAbsolute>().Setup(1.25f, 1f, delay + 0.1f, 0.8f, EasingType.CircularOut).Play();
                icon.AddComponent<UIAnimationAlpha>().Setup(0, 1f, delay, 0.2f, EasingType.Linear).Play();
                icon.AddComponent<UIAnimationAlpha>().Setup(1, 0, 0, 0.2f, EasingType.Linear).SetDelayBeforeStart(delay + 0.7f).SetOnFinish(() => { Destroy(icon); }).Play();
            }
        }

        public void OnSettingsTapped()
        {
            ScreensManager.Instance.SwitchTo<SettingsScreen>();
        }

        public void OnNoticeTapped()
        {
            ScreensManager.Instance.SwitchTo<NoticeScreen>();
        }

        public void OnMealsTapped()
        {
            MealsDialog.Create(this);
        }

		public void OnNormalDailyBonusTapped()
		{
			DailyBonusManager.Instance.PreGOTODailyBonusScreen(Configs.DailyBonus.BONUS_GROUP_NORMAL);
		}

		public void OnEventDailyBonusTapped()
		{
			DailyBonusManager.Instance.PreGOTODailyBonusScreen(DailyBonusManager.Instance.eventBonus.EventName);
		}

		public void OnActivitiesTapped()
		{
			DailyActivitiesManager.Instance.GOTODailyActivitiesScreen();
		}

		public void OnAchievementsTapped()
		{
			ScreensManager.Instance.SwitchTo<AchievementScreen>();
		}

		
        public void OnTestReceiveMail()
        {
            Services.MailOffline.TestReceiveMessage();
        }

        public void OnChangeNickname()
        {
            NicknameDialog.Create(null);
        }

        public void OnShowHiddenMissions()
        {
        }

        public void OnCollectFausets()
        {
            // Returns without doing anything when CheckOnlineRestart reports true.
            if(Env.CheckOnlineRestart())
            {
                return;
            }
            
            // Execute tutorial callback
            // Do not check _isWaitingCollect because tutorial sits on the top of regular game.

            if (_oneTimeCollectAction != null)
            {
                // The one-time action always gets a fixed 5-crystal animation, and the normal
                // collect below can still run on the same tap.
                _oneTimeCollectAction();
                _oneTimeCollectAction = null;

                PlaySupplyCollectAnimation(5);
            }

            if (Env.supplyCollector.canCollect && !_isWaitingCollect)
            {
                _isWaitingCollect = true;

                // The callback count maps to count/20 + 1 crystals: for example, 45 gives 3, and
                // 250 gives 13, which the animation caps at 10. The "gems_add" effect plays only
                // if the sound manager finds it.
                Env.play.CollectSupply(delegate(int count) {
                    PlaySupplyCollectAnimation(count/20 + 1);
                    var sfx = SoundManager.SoundManager.Instance.GetEffect("gems_add");
                    if (sfx != null)
                    {
                        sfx.Play();
                    }
                });
            }
        }

        public void OnBaseTierPressed()
        {
            // Opens the upgrades screen and initializes it with the currently equipped base
            // descriptor.
            ScreensManager.Instance.SwitchTo<UpgradesScreen>(delegate(BaseScreen s) { (s as UpgradesScreen).Init(Env.play.GetEquippedBaseDescriptor()); }, false, true);
        }

        public void SetHelpShiftNotification()
        {
            
        }

        private void Awake()
        {
            // Finds the TabControl on the same object and hooks Select before any activation;
            // OnActivate depends on _tabControl being set here.
            _tabControl = GetComponent<TabControl>();
            _tabControl.OnSelected += Select;
        }
    }
}
