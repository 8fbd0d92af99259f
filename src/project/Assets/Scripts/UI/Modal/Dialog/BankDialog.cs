/*
 * Modal bank dialog that lists hard-currency packs for sale and shows the player's soft and hard
 * currency. Create logs analytics, builds the dialog from its prefab, runs Init and then
 * OnTryValidateIAPs. That call fills the grid at once if the store already returned validated
 * products, and otherwise shows a loading part and waits for the store callbacks. Fill rebuilds
 * the BankPlate entries from reference data, filtered against the validated products, and runs
 * again on each purchase message. Start subscribes to messages and connection changes, and
 * OnDestroy removes both.
 */
using System;
using System.Linq;
using Analytics;
using Zenmetor.ContractKiller3.Gameplay;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using UnityEngine;
using Zenmetor.Plugins.ApplicationReview;
using Zenmetor.UIAnimation;
using Zenmetor.Platform;

namespace Zenmetor.ContractKiller3
{
    public class BankDialog : ModalDialogContent, Message.ISubscriber,
        MessageCountableAmountChanged.ISubscriber, MessageIAPPurchaised.ISubscriber
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/BankDialog";

        public LabelLocalization SoftCurrencyLabel;
        public LabelLocalization HardCurrencyLabel;
        public UIWidget Background;
        public UIGrid Grid;
        public UIScrollView ScrollView;
        public NGUIControlsLibrary.ProgressDotsControl DotsControl;
        public int DotsAmount;

        public UIButton WatchVideoButton;
        public UIButton GetMoreButton;

        public GameObject LoadPart;
        public GameObject RetryPart;

        private bool _watchVideoEnabled = true;
        private bool _getMoreEnabled = true;

        public override bool IsScaleAnimationEnabled()
        {
            return false;
        }
        #region Factory

        public static BankDialog Create()
        {
            Env.gameAnalytics.IAPS__ADD_CURRENCY_BTN_CLICKED(new Analytics.IAPContext());
            var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as BankDialog;

            dialog.Init();

            dialog.OnTryValidateIAPs();

            return dialog;
        }
        #endregion

        #region Publics
        public override void Init()
        {
            base.Init();
            Env.gameAnalytics.NAV__NAVIGATION("bank");
            DotsControl.Create(DotsAmount);
            // The dots stay hidden until Fill has populated the grid.
            DotsControl.gameObject.SetActive(false);
        }

        public void OnTryValidateIAPs()
        {
            if (IAP.validatedProducts != null && IAP.validatedProducts.Count > 0)
            {
                Fill();
            }
            else
            {
                LoadPart.SetActive(true);
                RetryPart.SetActive(false);

                // The callbacks may arrive after the dialog is destroyed; Unity's overloaded
                // equality then makes this != null false, so neither callback touches destroyed
                // objects.
                Env.iaps.BeginIAPs(() => 
                {
                    if (this != null)
                    {
                        Fill();
                    }   
                }, () =>
                {
                    if (this != null)
                    {
                        LoadPart.SetActive(false);
                        RetryPart.SetActive(true);
                    }
                });
            }
        }

        #endregion

        #region MessageCountableAmountChanged

        public void OnCountableAmountChanged(string id, int amount)
        {
            // Only the soft and hard currency ids refresh a label; other countable items are
            // ignored.
            if (id == CountableItem.id(CountableItem.Type.sc))
            {
                UpdateSC();
            }
            else if (id == CountableItem.id(CountableItem.Type.hc))
            {
                UpdateHC();
            }
        }
        #endregion

        #region MessageIAPPurchaised

        public void OnIAPPurchaised()
        {
            // Rebuilds the whole grid, which also applies the hide-if-donator rule again against
            // the current purchase count.
            Fill();
        }
        #endregion

        #region Actions
        public void OnClosePressed()
        {
            Env.gameAnalytics.NAV__NAVIGATION(Calculator.GetOriginNavigation());
            
            Env.playhaven.BankClose();
            Destroy();
            
        }

        public void OnWhatchVideoTapped()
        {
        }

        public void OnGetMoreTapped()
        {
            Env.isOfferWallClosed = true;
        }

        public void OnScrollValueChange()
        {
            // The scrollbar value is passed on so the dots follow the scroll position.
            DotsControl.UpdateForProgress(ScrollView.horizontalScrollBar.value);
        }

        private void OnConnectionStatusChanged(Networking.InternetConnectionStatus connStatus)
        {
            UpdateButtonsActivity();
        }

        #endregion

        #region MonoBehaviour

        private void Start()
        {
            UpdateSC();
            UpdateHC();
            GameMessenger.Get<MessageCountableAmountChanged>().Subscribe(this);
            GameMessenger.Get<MessageIAPPurchaised>().Subscribe(this);

            _watchVideoEnabled = false;
            _getMoreEnabled = true;

            // Both buttons start hidden, whatever the flags set just above.
            WatchVideoButton.gameObject.SetActive(false);
            GetMoreButton.gameObject.SetActive(false);

            // Removed again in OnDestroy; otherwise the event would keep calling into a destroyed
            // dialog.
            Networking.onConnectionStatusChanged+= OnConnectionStatusChanged;

            Env.playhaven.BankLaunch();
        }

        private void Update()
        {
           
            // Other code can ask the bank to close by setting this flag; the dialog closes on the
            // next frame and clears the flag.
            if (Env.isBankOpen)
            {
                OnClosePressed();
                Env.isBankOpen = false;
            }
        }

        private void OnDestroy()
        {
            GameMessenger.UnsubscribeFromAll(this);
            Networking.onConnectionStatusChanged-= OnConnectionStatusChanged;
        }

        #endregion

        #region Utilities

        private void Fill()
        {
            DotsControl.gameObject.SetActive(true);
            LoadPart.SetActive(false);
            RetryPart.SetActive(false);

            // Reference IAPs are sorted into display order before the grid is cleared and
            // refilled.
            var list = Env.play.reference.GetAll<IAPRef>().ToList();
            list.Sort(Env.play.CompareIAPsByItemOrder);
            var validatedProducts = IAP.validatedProducts;

            // Any earlier purchase counts as donator status, which hides IAPs flagged as hidden
            // for donators.
            var hasDonatorOffer = Env.play.rules.gameState.PlayerData.IAPsPurchased > 0;

            // Clearing the grid first lets Fill run many times without duplicating entries.
            Grid.transform.DestroyChilds();
            foreach (var iapRef in list)
            {
                var productId = iapRef.Get_product_id();

                // Special rules to hide some iaps
                if ((IAPConfigs.NeedHiddenSomeProducts()) && IAPConfigs.GetHiddenProductID().Contains(productId.ToLower()))
                {
                    continue;
                }

                // IAPs the store did not validate are skipped, so the grid only shows products
                // that have store data.
                var product = validatedProducts.Find(p => productId == p.productIdentifier);
                if (product == null)
                {
                    continue;
                }


                if (hasDonatorOffer && iapRef.Get_hidden_if_donator())
                {
                    continue;
                }

                var storeItem = Env.play.reference.Get<StoreItemRef>(iapRef.Get_store_item_id());
                if (storeItem.Get_hidden())
                {
                    continue;
                }

                // Only store items that grant hard currency get a plate; all other IAPs are left
                // out.
                if( storeItem.Get_item_id() != CountableItem.id(CountableItem.Type.hc) )
                    continue;

				var plateObj = Utils.LoadAndInstantiate("GUI/Common/Prefabs/BankPlate");

				Utils.PlaceUnderAndApplyLayer(plateObj, Grid.transform);
                var plate = plateObj.GetComponent<BankPlate>();
                plate.Init(product, iapRef, false);

                // Sending drags on each plate to the scroll view lets the list scroll when a drag
                // starts over a plate.
                plate.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

            // Repositioning after the loop lays out all the new children at once; the scroll view
            // is then reset to its start.
            Grid.Reposition();
            ScrollView.ResetPosition();
        }

        private void UpdateButtonsActivity()
        {
            var connected = Env.Online;

            // Only the get-more button is refreshed, and only while it is enabled; its active
            // state stays as Start set it.
            if (_getMoreEnabled)
            {
                GetMoreButton.SetEnabled(connected);
            }
        }

        private void UpdateSC()
        {
            // The label is left unchanged until game services have started.
            if (Env.flags.Has(EnvFlags.GameServicesStarted))
            {
                // "n0" formats with group separators and no decimals, so 12500 becomes 12,500 in
                // an English culture.
                SoftCurrencyLabel.SetCountAndAnimate(Env.play.rules.SoftCurrency, f => f.ToString("n0"));
            }
        }

        private void UpdateHC()
        {
            if (Env.flags.Has(EnvFlags.GameServicesStarted))
            {
                HardCurrencyLabel.SetCountAndAnimate(Env.play.rules.HardCurrency, f => f.ToString("n0"));
            }
        }

        #endregion
    }

}
