/*
 * Explains why a mission is locked because the weapon of its required type is too weak. Init
 * compares the equipped weapon's highest reachable power (base power plus maximum upgrades) with
 * the mission's requirement. If that is enough, it offers the upgrade path; if not, it offers the
 * store path and a recommended item that meets the requirement. Play stays locked, and the click
 * handlers open the upgrades or store screen using the type, category and item that Init cached.
 */
using System.Linq;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class CampaignScreenSidePanelWeaponLock : CampaignScreenSidePanel
    {
        const string PREFAB_PATH = "GUI/Menu/Prefabs/Map/CampaignScreenSidePanelWeaponLock";

        public GameObject TitlePlateInsufficient;
        public GameObject TitlePlatePurchase;
        public LabelLocalization TitlePlatePurchaseText;
        public LabelLocalization RecommendedItemName;
        public StoreItemIcon RecommendedItemIcon;
        public GameObject UpgradeWontHelpLabel;

        public GameObject MaxPowerPlate;
        public LabelLocalization MaxPowerLabel;
        public LabelLocalization CurrentPowerLabel;
        public LabelLocalization RequiredPowerLabel;
        public UISprite LineLeft;
        public UISprite LineRight;

        public UIWidget Background;

        public GameObject StoreButton;
        public GameObject UpgradeButton;

        MissionRef _mission;
        GameObject _weaponIcon;

        WeaponType _type;
        CategoryRef _category;
        /// <summary>
        /// Null when upgrades are enough, or when no store item in the category meets the required
        /// power.
        /// </summary>
        StoreItemRef _recommendedItem;

        public static CampaignScreenSidePanel Create(PVECampaignScreen parentScreen)
        {
            return CampaignScreenSidePanel.Create(parentScreen, PREFAB_PATH);
        }

        public override Vector2 GetSize()
        {
            return Background.localSize;
        }

        public override void Init(MissionRef mission, bool cheat)
        {
            _mission = mission;
            _type = mission.weapon_required;

            var equippedWeapon = Env.play.rules.GetEquippedWeaponByType(_type);
            var weaponEquipped = equippedWeapon != null;
            var playerWeapon = weaponEquipped ? Env.player.GetWeapon(equippedWeapon.id) : null;
            // 0 when no weapon of the type is equipped.
            var currentWeaponPower = weaponEquipped ? Env.play.GetPower(playerWeapon) : 0;

            // -1 with no equipped weapon, so any requirement of 0 or more counts as not enough.
            // For example, power 50 plus 30 from max upgrades gives 80, which fails a requirement
            // of 90.
            var maxWeaponPower = weaponEquipped ? equippedWeapon.power + Env.play.GetMaxUpgradesPower(equippedWeapon.id) : -1;
            var weaponUpgradeEnough = maxWeaponPower >= mission.weapon_power_required;

            var weaponTypeName = Strings.GetString(Env.play.GetWeaponTypeLid(_type));
            _category = Env.play.GetStoreCategoryForWeaponType(_type);

            if (weaponUpgradeEnough)
                _recommendedItem = null;
            else
                _recommendedItem = Env.play.GetStoreItemsInStore(i =>
                {
                    if (i.Get_category_id() != _category.id)
                        return false;
                    var r = Env.play.reference.Find<PlayerWeaponRef>(i.Get_item_id());
                    return r != null && r.power >= mission.weapon_power_required;
                }).OrderBy(i => i.Get_order()).FirstOrDefault();

            // Exactly one of the purchase title and the insufficient-power title is shown; the
            // purchase text names the weapon type only when none is equipped.
            TitlePlatePurchase.gameObject.SetActive(!weaponUpgradeEnough);
            
            if (TitlePlatePurchase.gameObject.activeSelf)
            {
                TitlePlatePurchaseText.nonLocalizedText = weaponEquipped
                                                              ? Strings.GetString("LID_PURCHASE_A_STRONGER_WEAPON")
                                                              : Strings.GetStringFormat("LID_PURCHASE_WEAPON_OF_TYPE",
                                                                                        weaponTypeName);
            }
            TitlePlateInsufficient.gameObject.SetActive(weaponUpgradeEnough);

            // The upgrade and store buttons are also mutually exclusive, following the same test.
            UpgradeButton.gameObject.SetActive(weaponUpgradeEnough);
            StoreButton.gameObject.SetActive(!weaponUpgradeEnough);

            // The icon shows the equipped weapon's store item, or the generic icon for the weapon
            // type when nothing is equipped.
            if (equippedWeapon != null)
            {
                RecommendedItemIcon.Init(Env.play.GetStoreItemFor(equippedWeapon));
            }
            else
            {
                RecommendedItemIcon.Init(Env.play.GetWeaponTypeIconPath(_type));
            }

            // On the upgrade path the icon sits at 82 at full opacity; on the purchase path it
            // sits at 52 with 0.72 alpha.
            RecommendedItemIcon.transform.SetLocalY(weaponUpgradeEnough ? 82 : 52);
            RecommendedItemIcon.gameObject.GetComponent<UIWidget>().alpha = weaponUpgradeEnough ? 1f : 0.72f;
            RecommendedItemName.nonLocalizedText = weaponEquipped ? Strings.GetString(equippedWeapon.lid) : weaponTypeName;
            UpgradeWontHelpLabel.gameObject.SetActive(!weaponUpgradeEnough && weaponEquipped);

            // The max-power plate appears only when an equipped weapon cannot be upgraded far
            // enough; the label check below reads the label's own activeSelf, not the plate's.
            MaxPowerPlate.gameObject.SetActive(!weaponUpgradeEnough && weaponEquipped);
            if (MaxPowerLabel.gameObject.activeSelf)
            {
                MaxPowerLabel.nonLocalizedText = Strings.GetStringFormat("LID_MAX_POWER_DIGIT", maxWeaponPower);
            }
            CurrentPowerLabel.nonLocalizedText = currentWeaponPower.ToString();
            RequiredPowerLabel.nonLocalizedText = mission.weapon_power_required.ToString();

            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                LineLeft.gameObject.AddMissingComponent<UIAnimationScaleAbsolute>().Setup(new Vector2(0.1f, 1), Vector2.one, 0.3f).ForcePlay();
                LineRight.gameObject.AddMissingComponent<UIAnimationScaleAbsolute>().Setup(new Vector2(0.1f, 1), Vector2.one, 0.3f).ForcePlay();
            }

            ScreensManager.Instance.BottomBoard.SetPlayButtonLock(true);
        }

        /// <summary>
        /// Looks up the equipped weapon again at click time; the button is shown only when upgrades
        /// are enough, which requires an equipped weapon.
        /// </summary>
        public void OnUpgradeClicked()
        {
            ScreensManager.Instance.SwitchTo<UpgradesScreen>(s =>
                {
                    var equippedWeaponId = Env.play.rules.GetEquippedWeaponByType(_mission.weapon_required).id;
                    (s as UpgradesScreen).Init(Env.player.GetWeapon(equippedWeaponId));
                });
        }

        /// <summary>
        /// Does nothing without a category; otherwise it opens the store on that category and
        /// selects the recommended item when there is one.
        /// </summary>
        public void OnStoreClicked()
        {
            if (_category == null)
                return;

            ScreensManager.Instance.SwitchTo<StoreScreen>(s =>
                {
                    (s as StoreScreen).Init(_category.id, false);
                    if (_recommendedItem != null)
                        (s as StoreScreen).Select(_recommendedItem.Get_item_id());
                });
        }
    }
}
