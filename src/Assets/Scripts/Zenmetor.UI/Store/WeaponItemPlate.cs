/*
 * A store list plate for a weapon, showing its icon, equip, ownership and lock state, power and
 * stars. Refresh recomputes all of these from the inventory and the rules before the base refresh
 * runs, and the plate never reports itself as cached.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class WeaponItemPlate : BaseItemPlate
    {
        public UISprite Border;

        public GameObject Owned;
        public GameObject Equipped;
        public GameObject Locked;

        public GameObject Power;
        public LabelLocalization PowerLabelLocalization;
        public UILabel PowerLabel;
        public Color PowerColor;
        public Color UpgradedPowerColor;

        public StoreItemIcon Icon;

        public ItemStarsPlate StarsPlate;

        private bool _owned;
        private bool _locked;

        public static WeaponItemPlate Create()
        {
            return UIElement.Create<WeaponItemPlate>( "GUI/Menu/Prefabs/Store/WeaponItemPlate" );
        }

        public override bool IsCached()
        {
            return false;
        }

        public override void Init( Model.StoreItemRef itemRef, int level )
        {
            base.Init( itemRef, level );
            Icon.Init( itemRef );
        }

        public override void Refresh()
        {
            UpdateContent();
            base.Refresh();
        }

        private void UpdateContent()
        {
            Game.Server.InventoryData inventory = Env.play.rules.gameState.Inventory;

            string itemId = Item.Get_item_id();

            // Equipped and Owned are exclusive: an equipped item shows only Equipped, while an
            // owned, unequipped item shows Owned.
            bool isEquipped = inventory.IsItemEquipped( itemId );
            Equipped.SetActive( isEquipped );

            _owned = inventory.HasItem( itemId );
            Owned.SetActive( !isEquipped && _owned );

            // An owned item is never shown as locked, whatever the level.
            _locked = !_owned && Env.play.rules.IsPurchaisingLocked( Item, _level );
            Locked.SetActive( _locked );

            Model.EntityRef weapon = Env.play.reference.Get<Model.EntityRef>( itemId );

            int power = Env.play.GetShownPower( weapon );
            PowerLabel.color = Env.play.IsWeaponUpgraded( itemId ) ? UpgradedPowerColor : PowerColor;
            PowerLabelLocalization.nonLocalizedText = power.ToString();
            // A shown power of 0 hides the power block.
            Power.SetActive( power > 0f );

            StarsPlate.SetCount( weapon );
        }
    }
}
