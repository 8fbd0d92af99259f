/*
 * Fills one event reward tile from a store item id. It looks up the store item and the entity it
 * grants, then shows the icon, the name and either the armor reduction or the amount. Finally it
 * switches on the one frame variant that matches the tile's size and grand status.
 * EventRewardItemPlate overrides Init so that a weapon item shows power, type and stars in place
 * of the consumable text, and it toggles a weapon or item group to match.
 */
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class EventRewardConsumableItemPlate : MonoBehaviour
    {
        public StoreItemIcon Icon;
        public LabelLocalization Name;
        public LabelLocalization Amount;
        public GameObject LargeGrand;
        public GameObject LargeRegular;
        public GameObject SmallGrand;
        public GameObject SmallRegular;
        /// <summary>
        /// Uniform scale applied to the icon after it is initialized.
        /// </summary>
        public float ItemScale = 1f;

        /// <summary>
        /// Virtual so that EventRewards can create either plate type through this base class.
        /// </summary>
        public virtual void Init(string id, bool single, bool grand)
        {
            var storeItemRef = Env.play.reference.Get<StoreItemRef>(id);
            InitIcon(storeItemRef);
            InitConsumable(storeItemRef, Env.play.reference.Get<EntityRef>(storeItemRef.Get_item_id()));
            InitSpecific(single, grand);
        }

        protected void InitIcon(StoreItemRef storeItem)
        {
            Icon.Init(storeItem);
            Icon.transform.localScale = Vector3.one * ItemScale;
        }

        protected void InitConsumable(StoreItemRef storeItem, EntityRef item)
        {
            if (Name != null)
            {
                var text = Strings.GetString(storeItem.Get_lid());
                Name.nonLocalizedText = text;
            }
            if (Amount != null)
            {
                // Armor shows its damage reduction as a percentage, so 0.25 is formatted as 25.
                // Other items show their store amount with grouping, so 1500 becomes "X 1,500"
                // under the current culture.
                var armor = item as ArmorRef;
                if (armor != null)
                {
                    Amount.nonLocalizedText = Strings.GetParticularStringFormat("Cyan", "LID_ARMOR_DAMAGE", armor.damage_reduction * 100);
                }
                else
                {
                    Amount.nonLocalizedText = "X " + storeItem.amount.ToString("n0");
                }
            }

        }

        /// <summary>
        /// Each frame object is optional. Of those present, only the one matching the two flags is
        /// active. For example, single = false and grand = true enables only SmallGrand.
        /// </summary>
        protected void InitSpecific(bool single, bool grand)
        {
            if (LargeGrand != null)
            {
                LargeGrand.SetActive(single && grand);
            }
            if (LargeRegular != null)
            {
                LargeRegular.SetActive(single && !grand);
            }
            if (SmallGrand != null)
            {
                SmallGrand.SetActive(!single && grand);
            }
            if (SmallRegular != null)
            {
                SmallRegular.SetActive(!single && !grand);
            }

        }
    }

    public class EventRewardItemPlate : EventRewardConsumableItemPlate
    {
        public GameObject WeaponGroup;

        public LabelLocalization WeaponPower;
        public LabelLocalization WeaponInfo;

        public ItemStarsPlate StarsPlate;

        public GameObject ItemGroup;

        /// <summary>
        /// Does not call the base Init: it repeats the lookup so that weapons skip InitConsumable.
        /// WeaponGroup and ItemGroup are not null-checked, so this prefab needs both.
        /// </summary>
        public override void Init(string id, bool single, bool grand)
        {
            var storeItemRef = Env.play.reference.Get<StoreItemRef>(id);
            InitIcon(storeItemRef);

            var item = Env.play.reference.Get<EntityRef>(storeItemRef.Get_item_id());
            var weapon = item as PlayerWeaponRef;
            var isWeapon = weapon != null;
            if (isWeapon)
            {
                InitWeapon(weapon);
            }
            else
            {
                InitConsumable(storeItemRef, item);
            }
            InitSpecific(single, grand);

            WeaponGroup.SetActive(isWeapon);
            ItemGroup.SetActive(!isWeapon);
        }

        private void InitWeapon(PlayerWeaponRef weapon)
        {
            if (WeaponInfo != null)
            {
                var name = Strings.GetString(weapon.lid);
                var type = Strings.GetString(Env.play.GetWeaponTypeLid(weapon.type));
                WeaponInfo.nonLocalizedText = Strings.GetStringFormat("LID_WEAPON_INFO", name, type);
            }

            if (WeaponPower != null)
            {
                // The power shown comes from Env.play.GetShownPower for the weapon.
                var power = Env.play.GetShownPower(weapon);
                WeaponPower.nonLocalizedText = Strings.GetStringFormat("LID_WEAPON_POWER_DIGIT", power);
            }

            if (StarsPlate != null)
            {
                StarsPlate.SetCount(weapon);
            }
        }
    }

}
