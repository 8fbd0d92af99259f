/*
 * Shows one buy button for a store item in a single currency and passes clicks back to the store
 * through a callback. The static factories instantiate the button prefab under a given parent,
 * pick the first of sc, hc and tc with a positive price, and call InitRegular or InitSale; both
 * run SetSale before Init. Init works out the lock state from the player level, sets icons and
 * backgrounds, and re-arms clicking. A click fires once and then disarms the button until a
 * MessageBuyOperationFailed arrives or the button is initialised again. During a tutorial, clicks
 * are also held back for a few frames.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class StoreBuyButton : MonoBehaviour, Message.ISubscriber, MessageBuyOperationFailed.ISubscriber
    {
        /// <summary>
        /// Number of Update calls to wait before clicks are accepted while a tutorial is in
        /// progress; outside a tutorial the wait is zero frames.
        /// </summary>
        private const int FRAMES_BEFORE_INIT_IN_TUTORIAL = 5;
        public LabelLocalization CurrencyAmountLabel;
        public LabelLocalization OldCurrencyAmountLabel;
        public LabelLocalization LockedLabel;
        public LabelLocalization InfoLabel;
        public Transform PriceBlock;

        public GameObject Locked;
        public GameObject Unlocked;
        public GameObject Sale;

        public GameObject BackgroundSC;
        public GameObject BackgroundHC;
        public GameObject BackgroundTC;
        public GameObject IconSC;
        public GameObject IconHC;
        public GameObject IconTC;

        public UIWidget Widget;

        /// <summary>
        /// Counted down in Update; Init sets it to 0, or to FRAMES_BEFORE_INIT_IN_TUTORIAL during a
        /// tutorial.
        /// </summary>
        private int _framesBeforeInit;
        private bool _initialized;
        /// <summary>
        /// Cleared when a click fires, so a second click cannot start another purchase; set again
        /// by Init or by a failed-buy message.
        /// </summary>
        private bool _enabledForBuy;

        private Action _onClick;

        /// <summary>
        /// Used only to detect the two real-money packs. The currency-only InitRegular overload
        /// leaves it unchanged, so it stays null on a freshly instantiated button built through
        /// CreateButton without a store item.
        /// </summary>
        private Model.StoreItemRef item;

        public Model.CountableItem.Type Currency { get; private set; }

        private void Awake()
        {
            _initialized = false;
            _enabledForBuy = false;

            // Subscribed for the component's whole life, matching the Unsubscribe in OnDestroy, so
            // a failed purchase can re-enable the button.
            GameMessenger.Get<MessageBuyOperationFailed>().Subscribe( this );
        }

        void Update()
        {
            // buttons with colliders can be clicked on the first frame and can cause problems,
            // so clicks are ignored until the countdown has passed
            if ( !_initialized )
            {
                // Starting from 0, the first Update makes the counter -1 and enables clicks;
                // starting from 5, clicks are accepted after the fifth Update.
                if ( --_framesBeforeInit <= 0 )
                {
                    _initialized = true;
                }
            }
        }

        private void OnDestroy()
        {
            GameMessenger.Get<MessageBuyOperationFailed>().Unsubscribe( this );
        }

        public void OnButtonClicked()
        {
            if ( _initialized && _enabledForBuy )
            {
                // Disarmed before invoking, so a repeated click while the purchase is running is
                // ignored.
                _enabledForBuy = false;
                _onClick.InvokeEvent();
            }
        }

        public void OnBuyOperationFailed()
        {
            // Re-arms the button so the player can retry after a purchase that did not go through.
            _enabledForBuy = true;
        }

        /// <summary>
        /// Uses only the rule prices, with no sale check, and takes the first currency with a
        /// positive price in the order sc, hc, tc. For example, prices 0, 50 and 20 give an hc
        /// button whose click reports (hc, 50). If no price is positive, the button is left
        /// uninitialised.
        /// </summary>
        public void InitRegular( Model.StoreItemRef storeItem, Action<Model.CountableItem.Type, int> onClick )
        {
            item = storeItem;

            int priceSC = Env.play.rules.GetPrice( storeItem, Model.CountableItem.Type.sc );
            int priceHC = Env.play.rules.GetPrice( storeItem, Model.CountableItem.Type.hc );
            int priceTC = Env.play.rules.GetPrice( storeItem, Model.CountableItem.Type.tc );

            if ( priceSC > 0 )
            {
                InitRegular( Model.CountableItem.Type.sc, priceSC, storeItem.Get_level_lock_SC(), () => onClick( Model.CountableItem.Type.sc, priceSC ) );
            }
            else if ( priceHC > 0 )
            {
                InitRegular( Model.CountableItem.Type.hc, priceHC, storeItem.Get_level_lock_HC(), () => onClick( Model.CountableItem.Type.hc, priceHC ) );
            }
            else if ( priceTC > 0 )
            {
                InitRegular( Model.CountableItem.Type.tc, priceTC, storeItem.Get_level_lock_TC(), () => onClick( Model.CountableItem.Type.tc, priceTC ) );
            }
        }

        public void InitRegular( Model.CountableItem.Type currency, int price, int lockedLevel, Action onClick )
        {
            // SetSale runs before Init and reads item through IsRealMoneyPack, so item must
            // already hold the right value at this point.
            SetSale( 0, price, false );
            Init( currency, lockedLevel, onClick );
        }

        public void InitSale( Model.StoreItemRef _item, Model.CountableItem.Type currency, int oldPrice, int newPrice, int lockedLevel, Action onClick )
        {
            // Set before SetSale, because SetSale checks it for the real-money packs.
            item = _item;
            SetSale( oldPrice, newPrice, true );
            Init( currency, lockedLevel, onClick );
        }

        /// <summary>
        /// Toggles every UIButton on this GameObject; the lock state and the click gating are
        /// separate and are not changed here.
        /// </summary>
        public void SetEnabled( bool enabled )
        {
            foreach ( var button in GetComponents<UIButton>() )
            {
                button.isEnabled = enabled;
            }
        }

        private bool IsRealMoneyPack()
        {
            // Compares against two fixed store item ids; these packs take their price text from
            // IAPConfigs instead of a game currency amount.
            return item != null && ( item.id == "item_pack_0_dolphin" || item.id == "item_pack_0_whale" );
        }

        private void Init( Model.CountableItem.Type currency, int lockedLevel, Action onClick )
        {
            Currency = currency;

            // Real-money packs use the hc background with no currency icon; the Locked and
            // Unlocked states set here are recomputed from lockedLevel below.
            if ( IsRealMoneyPack() )
            {
                BackgroundHC.SetActive( true );
                IconSC.SetActive( false );
                IconHC.SetActive( false );
                IconTC.SetActive( false );
                Locked.SetActive( false );
                Unlocked.SetActive( true );
            }
            else
            {
                BackgroundSC.SetActive( Currency == Model.CountableItem.Type.sc );
                BackgroundHC.SetActive( Currency == Model.CountableItem.Type.hc );
                BackgroundTC.SetActive( Currency == Model.CountableItem.Type.tc );
                IconSC.SetActive( Currency == Model.CountableItem.Type.sc );
                IconHC.SetActive( Currency == Model.CountableItem.Type.hc );
                IconTC.SetActive( Currency == Model.CountableItem.Type.tc );
            }

            if ( InfoLabel != null )
            {
                InfoLabel.gameObject.SetActive( false );
            }

            // The button is locked when the required level exceeds the player level: lockedLevel
            // 10 with player level 7 locks it, while 7 with 7 does not.
            bool isLocked = lockedLevel > Env.play.rules.GetPlayerLevel();

            if ( Locked != null )
            {
                Locked.SetActive( isLocked );
            }

            if ( Unlocked != null )
            {
                Unlocked.SetActive( !isLocked );
            }

            // A locked button gets no collider and no callback, so it cannot be clicked even after
            // the frame countdown ends.
            this.collider.enabled = !isLocked;
            _onClick = isLocked ? null : onClick;

            if ( Locked != null )
            {
                if ( isLocked )
                {
                    // The price text is cleared only when locked; an unlocked button keeps the
                    // text that SetSale wrote.
                    CurrencyAmountLabel.nonLocalizedText = string.Empty;
                }

                if ( PriceBlock != null )
                {
                    PriceBlock.SetLocalX( isLocked ? -15 : 0 );
                }

                // The lock text is filled whenever the Locked object exists, even while that
                // object is hidden.
                LockedLabel.nonLocalizedText = Strings.GetStringFormat("LID_LOCK_LEVEL", lockedLevel);
            }

            // Lets the tutorial tell buttons apart by the currency they buy with.
            TutorialElement tutorialElement = GetComponent<TutorialElement>();
            if ( tutorialElement != null )
            {
               switch ( Currency )
               {
                    case Model.CountableItem.Type.sc:
                        tutorialElement.ItemType = TutorialElements.ItemType.SCBuy;
                        break;
                    case Model.CountableItem.Type.hc:
                        tutorialElement.ItemType = TutorialElements.ItemType.HCBuy;
                        break;
                    case Model.CountableItem.Type.tc:
                        tutorialElement.ItemType = TutorialElements.ItemType.TCBuy;
                        break;
               }
            }

            // Click gating is reset on every initialisation, so reusing a button re-arms it and
            // restarts the tutorial delay.
            _initialized = false;
            _enabledForBuy = true;
            _framesBeforeInit = 0;
            if ( TutorialProps.InProgress )
            {
                _framesBeforeInit = FRAMES_BEFORE_INIT_IN_TUTORIAL;
            }
        }

        private void SetSale( int oldPrice, int newPrice, bool isOnSale )
        {
            if ( IsRealMoneyPack() )
            {
                // The x offset is applied relative to the label's current position, so each call
                // moves the label another 110 units left.
                CurrencyAmountLabel.nonLocalizedText = IAPConfigs.GetNewPackPrice( item.id ) + AGlucnUtils.GetString( "glucn_rmb" );
                CurrencyAmountLabel.transform.SetLocalX( CurrencyAmountLabel.transform.localPosition.x - 110f );
                OldCurrencyAmountLabel.gameObject.SetActive( false );
                Sale.SetActive( false );
            }
            else
            {
                // "n0" formats with group separators and no decimals; for example, 12500 becomes
                // 12,500 under an English culture.
                CurrencyAmountLabel.nonLocalizedText = newPrice.ToString( "n0" );
                OldCurrencyAmountLabel.nonLocalizedText = oldPrice.ToString( "n0" );
                // On sale, the price label mirrors the old-price label vertically: an old label at
                // y 12 puts the new price at y -12. Otherwise the label sits at y 0.
                CurrencyAmountLabel.transform.SetLocalY( isOnSale ? -OldCurrencyAmountLabel.transform.localPosition.y : 0f );
                Sale.SetActive( isOnSale );
            }
        }

        /// <summary>
        /// Tries sc, then hc, then tc. TryCreateButton returns null and creates nothing for a
        /// currency without a positive price, so at most one button is instantiated, and null is
        /// returned when no currency has a price.
        /// </summary>
        public static StoreBuyButton CreateButton( Model.StoreItemRef storeItem, Transform position, Action<Model.CountableItem.Type, int> onClick )
        {
            StoreBuyButton button = null;

            if ( button == null )
            {
                button = TryCreateButton( storeItem, Model.CountableItem.Type.sc, position, storeItem.Get_level_lock_SC(), onClick );
            }

            if ( button == null )
            {
                button = TryCreateButton( storeItem, Model.CountableItem.Type.hc, position, storeItem.Get_level_lock_HC(), onClick );
            }

            if ( button == null )
            {
                button = TryCreateButton( storeItem, Model.CountableItem.Type.tc, position, storeItem.Get_level_lock_TC(), onClick );
            }

            return button;
        }

        private static StoreBuyButton TryCreateButton( Model.StoreItemRef storeItem, Model.CountableItem.Type currency, Transform position, int levelLock, Action<Model.CountableItem.Type, int> onClick )
        {
            int price = Env.play.rules.GetPrice( storeItem, currency );

            if ( price > 0 )
            {
                // On sale, the regular price is shown as the old price and the rule price as the
                // new one. The callback captures currency and price at creation, so later price
                // changes do not reach it.
                bool isOnSale = Env.play.HasNewPrice( storeItem, currency );

                if ( isOnSale )
                {
                    int regularPrice = Env.play.rules.GetRegularPrice( storeItem, currency );
                    return CreateSaleButton( storeItem, position, currency, regularPrice, price, levelLock, () => onClick( currency, price ) );
                }
                else
                {
                    return CreateButton( position, currency, price, levelLock, () => onClick( currency, price ) );
                }
            }

            return null;
        }

        public static StoreBuyButton CreateButton( Transform position, Model.CountableItem.Type currency, int price, int lockedLevel, Action onClick )
        {
            GameObject button = CreateObject( position );
            StoreBuyButton component = button.GetComponent<StoreBuyButton>();
            component.InitRegular( currency, price, lockedLevel, onClick );
            return component;
        }

        public static StoreBuyButton CreateSaleButton( Model.StoreItemRef _item, Transform position, Model.CountableItem.Type currency, int oldPrice, int newPrice, int lockedLevel, Action onClick )
        {
            GameObject button = CreateObject( position );
            StoreBuyButton component = button.GetComponent<StoreBuyButton>();
            component.InitSale( _item, currency, oldPrice, newPrice, lockedLevel, onClick );
            return component;
        }

        /// <summary>
        /// Loads the buy button prefab, parents it under position and zeroes its local position.
        /// Callers fetch StoreBuyButton with GetComponent, so the prefab must carry that component.
        /// </summary>
        private static GameObject CreateObject( Transform position )
        {
            GameObject button = Utils.LoadAndInstantiate( "GUI/Menu/Prefabs/StoreButtonBuy" );
            Utils.PlaceUnder( button, position );
            button.transform.localPosition = Vector3.zero;
            return button;
        }

    }
}
