/*
 * Fills the store detail panel for a weapon: its 3D model, stats, power, tier and special note,
 * plus the buy, equip, upgrade or redirect controls. OnActivate resolves the weapon from the store
 * item, subscribes to leaderboard updates and runs the Update helpers. Refresh runs after buying,
 * equipping or a leaderboard message, and it rebuilds only the buttons. Buying goes through
 * Env.play.TryToBuy, which calls back into Buy. While the asset bundle is not up to date, the
 * model is cleared and the controls are hidden or disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class StoreScreenContentWeapon : StoreScreenContent, Message.ISubscriber, MessageLeaderboardsUpdated.ISubscriber
    {
        public LabelLocalization ItemName;
        public LabelLocalization PowerLabelLocalization;
        public LabelLocalization MaxPowerLabelLocalization;
        public UILabel PowerLabel;
        public Color PowerColor;
        public Color UpgradedPowerColor;
        public GameObject TierPlate;
        public LabelLocalization TierLabel;
        public List<WeaponParameterPlate> Parameters;
        public GameObject EquipButton;
        public GameObject EquippedPlate;
        public GameObject UpgradeButton;
        public GameObject RedirectButton;
        public LabelLocalization RedirectButtonLabel;
        public LabelLocalization OrLabel;
        public GameObject LockedPlate;
        public LabelLocalization LockedLabel;
        public StoreScreenModelRotator ModelRotator;
        public Transform TopButtonPosition;
        public Transform BottomButtonPosition;
        public GameObject SpecialInfoBlock;
        public LabelLocalization SpecialInfoLabel;
        public UIWidget SpecialInfoBack;
        public Transform SpecialInfoIconOffset;

        /// <summary>
        /// Set in OnActivate and cleared in OnDeactivate. UpdatePower, UpdateTier and OnUpgrade
        /// guard against null; the other members assume it is set.
        /// </summary>
        private Model.PlayerWeaponRef _weapon;
        /// <summary>
        /// Action for the redirect button, chosen by the last UpdateButtons; null when no redirect
        /// applies.
        /// </summary>
        private Action _redirect;

        public override bool IsForStoreItem( Model.StoreItemRef storeItem )
        {
            // Claims any store item whose item id resolves to a PlayerWeaponRef in the reference
            // data.
            return Env.play.reference.Get<Model.EntityRef>( storeItem.Get_item_id() ) is Model.PlayerWeaponRef;
        }

        public override void Refresh()
        {
            base.Refresh();
            // Only the buttons are rebuilt; stats, power, tier and the special block keep the
            // values written in OnActivate.
            UpdateButtons();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Paired with UnsubscribeFromAll in OnDeactivate, so leaderboard updates only refresh
            // an active panel.
            GameMessenger.Get<MessageLeaderboardsUpdated>().Subscribe( this );

            string id = _storeItem.Get_item_id();

            _weapon = Env.play.reference.Get<Model.EntityRef>( id ) as Model.PlayerWeaponRef;

            // The store model is loaded only when its bundle is current; otherwise the rotator is
            // emptied.
            if ( _bundleStatus == DLC.AssetBundlePack.Status.UpToDate )
            {
                ModelRotator.Init( _weapon.prefab_store );
            }
            else
            {
                ModelRotator.Clear();
            }
            
            bool hasWeapon = Env.play.rules.gameState.Inventory.HasWeapon( _weapon.id );

            // An owned weapon uses the player's descriptor. For a weapon not yet owned, a new
            // descriptor is built from the inventory's weapon upgrades for this id, so the plates
            // can still show its stats.
            PlayerWeaponDescriptor weaponDescriptor = hasWeapon ? GetDescriptor() : new PlayerWeaponDescriptor( 
                id, 
                Model.InventoryUtils.GetUpgradesRef<Model.WeaponUpgradeRef>( Env.play.reference, Env.play.rules.gameState.Inventory.GetWeaponUpgrades(), id ) );

            // Parameters needs at least four plates. The fourth stat depends on the type: reload
            // time for the listed guns, overheat time for Heavy, and max charges for Energy, whose
            // first two stats are also per charge. A type not listed leaves the plates as they
            // were.
            switch ( _weapon.type )
            {
            case Model.WeaponType.Assault:
            case Model.WeaponType.Sniper:
            case Model.WeaponType.Pistol:
            case Model.WeaponType.Rifle:
            case Model.WeaponType.SMG:
                {
                    Parameters[ 0 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.damage ) );
                    Parameters[ 1 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.fire_rate ) );
                    Parameters[ 2 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.clip_size ) );
                    Parameters[ 3 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.reload_time ) );
                    break;
                }

            case Model.WeaponType.Heavy:
                {
                    Parameters[ 0 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.damage ) );
                    Parameters[ 1 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.fire_rate ) );
                    Parameters[ 2 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.clip_size ) );
                    Parameters[ 3 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.overheat_time ) );
                    break;
                }

            case Model.WeaponType.Energy:
                {
                    Parameters[ 0 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.damage_per_charge ) );
                    Parameters[ 1 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.charges_per_second ) );
                    Parameters[ 2 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.clip_size ) );
                    Parameters[ 3 ].Init( weaponDescriptor, WeaponParameter.id( WeaponParameter.Type.max_charges ) );
                    break;
                }
            }

            ModelRotator.gameObject.SetActive( true );
            ItemName.nonLocalizedText = Env.play.GetLocalizedName( _storeItem );

            UpdatePower();
            UpdateTier();
            // UpdateButtons fills _buyButtons, which GetBuyButtonPosition and the OrLabel check
            // both read.
            UpdateButtons();
            UpdateSpecialBlock();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            // Drops every subscription of this object, including the leaderboard one made in
            // OnActivate.
            GameMessenger.UnsubscribeFromAll( this );

            ModelRotator.Clear();
            _weapon = null;
        }

        protected override Transform GetBuyButtonPosition()
        {
            // The first buy button, created while the list is empty, goes to the top slot; any
            // further button goes to the bottom slot.
            return _buyButtons.Count == 0 ? TopButtonPosition : BottomButtonPosition;
        }

        protected override void OnBuy( Model.CountableItem.Type currency, int price )
        {
            // Buy is passed as the success callback, so the purchase, equip and refresh happen
            // only once TryToBuy proceeds with the purchase.
            Env.play.TryToBuy( _storeItem, currency, price, true, Buy );
        }

        /// <summary>
        /// Equips the new weapon when the rules allow, rebuilds the buttons and notifies listeners
        /// through OnRefreshInvoked. It then broadcasts MessageItemBought with the store item id
        /// and the currency id.
        /// </summary>
        protected void Buy( Model.StoreItemRef storeItem, Model.CountableItem.Type currency, int price, bool withConversion )
        {
            Env.play.BuyWeapon( storeItem, currency, price, withConversion );
            EquipIfPossible();
            Refresh();
            OnRefreshInvoked();
            GameMessenger.Get<MessageItemBought>().Send( storeItem.id, Model.CountableItem.id( currency ) );
        }

        protected override void Awake()
        {
            base.Awake();
            SpecialInfoBlock.GetComponent<Zenmetor.UIAnimation.UIAnimation>().SetSkipFrame( 3 );
        }

        private void UpdatePower()
        {
            if ( _weapon != null )
            {
                int power = Env.play.GetShownPower( _weapon );
                // The colour marks whether the weapon has been upgraded.
                PowerLabel.color = Env.play.IsWeaponUpgraded( _weapon.id ) ? UpgradedPowerColor : PowerColor;
                PowerLabelLocalization.nonLocalizedText = power.ToString();

                // The maximum is the base power plus the most that upgrades can add: a base of 100
                // with 40 from upgrades shows 140.
                int maxPower = _weapon.power + Env.play.GetMaxUpgradesPower( _weapon.id );
                MaxPowerLabelLocalization.nonLocalizedText = maxPower.ToString();
            }
        }

        private void UpdateTier()
        {
            // A tier of 0, or no weapon, hides the plate; the label is still formatted.
            float tier = _weapon != null ? Env.play.GetTier( _weapon.id ) : 0.0f;
            TierPlate.SetActive( tier > 0.0f );
            TierLabel.nonLocalizedText = Strings.GetStringFormat("LID_TIER", tier);
        }

        private void UpdateSpecialBlock()
        {
            // The block shows only for weapons that have a special text id.
            SpecialInfoBlock.SetActive( !string.IsNullOrEmpty( _weapon.lid_special ) );

            if ( SpecialInfoBlock.activeSelf )
            {
                SpecialInfoLabel.nonLocalizedText = Strings.GetString( _weapon.lid_special );
                // A missing background colour falls back to fully transparent; a missing text
                // colour falls back to yellow below.
                SpecialInfoBack.color = string.IsNullOrEmpty( _weapon.special_back_color ) ? new Color( 0, 0, 0, 0 ) : NGUIText.ParseColor( _weapon.special_back_color );

                // Old icons are destroyed first, so repeated activations do not stack icons.
                SpecialInfoIconOffset.DestroyChilds();

                Color textColor = string.IsNullOrEmpty( _weapon.special_text_color ) ? Color.yellow : NGUIText.ParseColor( _weapon.special_text_color );
                bool hasIcon = !string.IsNullOrEmpty( _weapon.icon_special );
                // The label shifts right to make room for an icon: x -254 with an icon, -355
                // without.
                SpecialInfoLabel.transform.SetLocalX( hasIcon ? -254 : -355 );
                SpecialInfoLabel.gameObject.GetComponent<UILabel>().color = textColor;

                if ( hasIcon )
                {
                    Transform icon = Utils.LoadAndInstantiate( _weapon.icon_special ).transform;
                    icon.parent = SpecialInfoIconOffset;
                    icon.Reset();

                    // Tints every widget under the offset, the new icon included, with the text
                    // colour.
                    Array.ForEach( SpecialInfoIconOffset.gameObject.GetComponentsInChildren<UIWidget>(), w => w.color = textColor );
                }
            }
        }

        private void UpdateButtons()
        {
            // Works out, in order, a redirect for unowned redirect-enabled items, the lock plate,
            // the buy buttons, the equip state and the upgrade button. A stale asset bundle then
            // overrides all of these.
            string itemId = _storeItem.Get_item_id();
            Game.Server.InventoryData inventory = Env.play.rules.gameState.Inventory;
            bool hasItem = inventory.HasItem( itemId );
            bool isEquipped = inventory.IsItemEquipped( itemId ) && hasItem;

            _redirect = null;

            // Among VIP goals, a mystery box and a current event, the first match wins. A matching
            // item pack, checked afterwards, overrides that choice.
            if ( !hasItem && _storeItem.Get_redirect_enabled() )
            {
                if ( Env.play.IsItemInCurrentVIPGoals( _storeItem ) )
                {
                    _redirect = RedirectToVIPEvent;
                    RedirectButtonLabel.nonLocalizedText = Strings.GetString( "LID_GO_TO_VIP_EVENT" );
                }
                else if ( Env.play.GetMysteryBoxWithContent( _storeItem ) != null )
                {
                    _redirect = RedirectToMysteryBox;
                    RedirectButtonLabel.nonLocalizedText = Strings.GetString( "LID_GO_TO_MYSTERY" );
                }
                else if ( Env.play.GetCurrentEventWithReward( _storeItem ) != null )
                {
                    _redirect = RedirectToPVPEvent;
                    RedirectButtonLabel.nonLocalizedText = Strings.GetString( "LID_GO_TO_EVENT" );
                }

                if ( Env.play.GetItemPackWithContent( _storeItem ) != null )
                {
                    _redirect = RedirectToPacks;
                    RedirectButtonLabel.nonLocalizedText = Strings.GetString( "LID_GO_TO_SPECIAL" );
                }
            }

            bool canHaveRedirect = _redirect != null;
            RedirectButton.SetActive( canHaveRedirect );

            int unlockLevel = Env.play.GetUnlockLevel( _storeItem );
            // A redirect suppresses the lock: an unowned item whose unlock level is above _level
            // is locked only when no redirect exists.
            bool isLocked = !hasItem && unlockLevel > _level && !canHaveRedirect;
            LockedPlate.SetActive( isLocked );

            if ( isLocked )
            {
                LockedLabel.nonLocalizedText = Strings.GetStringFormat("LID_LOCK_LEVEL", unlockLevel);
                HideBuyButtons();
            }
            else if ( Env.play.rules.CanBeAdded( itemId ) && !canHaveRedirect )
            {
                GenerateBuyButtons();
            }
            else
            {
                HideBuyButtons();
            }


            var canBeEquipped = hasItem && !isEquipped;
            EquipButton.SetActive( canBeEquipped );
            EquippedPlate.SetActive( isEquipped );

            // Upgrading is offered for any owned weapon unless the tutorial hides it.
            bool canUpgrade = hasItem && !TutorialProps.HideWeaponUpgrade;
            SetUpgradeButtonVisible( canUpgrade );
            // The "or" label sits between buy buttons and is shown only when there are exactly
            // two.
            OrLabel.gameObject.SetActive( _buyButtons.Count == 2 );
            
            // Without a current bundle, the controls set above are hidden again.
            if ( _bundleStatus != DLC.AssetBundlePack.Status.UpToDate )
            {
                HideAllControls();
            }
        }

        protected override void HideBuyButtons()
        {
            base.HideBuyButtons();
            // Hides OrLabel together with the buttons it separates.
            OrLabel.gameObject.SetActive( false );
        }

        private void HideAllControls()
        {
            EquipButton.SetActive( false );
            EquippedPlate.SetActive( false );
            LockedPlate.SetActive( false );
            SetUpgradeButtonVisible( false );
            // Buy buttons stay visible but cannot be pressed.
            _buyButtons.ForEach( b => b.SetEnabled( false ) );
        }

        private void SetUpgradeButtonVisible( bool visible )
        {
            UpgradeButton.SetActive( visible );
        }

        private PlayerWeaponDescriptor GetDescriptor()
        {
            // The player's own descriptor for this weapon, as opposed to the one OnActivate builds
            // for unowned weapons.
            return Env.player.GetWeapon( _storeItem.Get_item_id() );
        }

        private void RedirectToVIPEvent()
        {
            ScreensManager.Instance.SwitchTo<VIPEventScreen>();
        }

        private void RedirectToMysteryBox()
        {
            // Looked up again at click time; if no box holds the item any more, nothing happens.
            Model.MysteryBoxRef mbox = Env.play.GetMysteryBoxWithContent( _storeItem );

            if ( mbox != null )
            {
                // Opens the store on the box's category and selects the box.
                ScreensManager.Instance.SwitchTo<StoreScreen>( s =>
                {
                    ( s as StoreScreen ).Init( mbox.Get_category_id(), false );
                    ( s as StoreScreen ).Select( mbox.Get_item_id() );
                } );
            }
        }

        private void RedirectToPVPEvent()
        {
            ScreensManager.Instance.SwitchTo<PVPLandingScreen>();
        }

        private void RedirectToPacks()
        {
            // Looked up again at click time; if no pack holds the item any more, nothing happens.
            Model.ItemPackRef pack = Env.play.GetItemPackWithContent( _storeItem );

            if ( pack != null )
            {
                ScreensManager.Instance.SwitchTo<StoreScreen>( s =>
                {
                    ( s as StoreScreen ).Init( pack.Get_category_id(), false );
                    ( s as StoreScreen ).Select( pack.Get_item_id() );
                } );
            }
        }

        public void OnEquip()
        {
            // Equips only if the rules allow, then rebuilds the buttons so the equipped plate
            // shows.
            EquipIfPossible();
            Refresh();
            OnRefreshInvoked();
        }

        private void EquipIfPossible()
        {
            if ( Env.play.rules.CanItemBeEquipped( _storeItem.Get_item_id() ) )
            {
                Env.play.EquipItem( _weapon.id );
            }
        }

        public void OnUpgrade()
        {
            // Does nothing on an inactive panel. The descriptor is the owned weapon's, and
            // UpdateButtons offers upgrading only for owned weapons.
            if ( _weapon != null )
            {
                PlayerWeaponDescriptor descriptor = GetDescriptor();

                Utils.FindObjectOfType<ScreensManager>().SwitchTo<UpgradesScreen>( s => ( s as UpgradesScreen ).Init( descriptor ) );
            }
        }

        public void OnRedirect()
        {
            // Runs the action chosen by the last UpdateButtons.
            _redirect.InvokeEvent();
        }

        public void OnLeaderboardsUpdated()
        {
            // Rebuilds the buttons; the subscription lasts only from OnActivate to OnDeactivate,
            // so this runs only while the panel is active.
            Refresh();
        }
    }
}
