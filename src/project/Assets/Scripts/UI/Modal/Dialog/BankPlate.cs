/*
 * Fills one bank entry from an IAP reference and buys it when tapped. A free card shows the free
 * text in both labels, hides the badges and uses a fixed store item icon. A paid card reads its
 * amount, price, icon, most-popular text, sale and bonus from reference data. Purchase passes the
 * IAP reference stored by the last Init to the play model.
 */
using System;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.Plugins.AZenmetor;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class BankPlate : MonoBehaviour
    {
        public LabelLocalization HardCurrencyLabel;
        public LabelLocalization PriceLabel;
        public LabelLocalization BonusLabel;
        public StoreItemIcon Icon;
        public GameObject MostPopular;
        public LabelLocalization MostPopularText;
        public GameObject SaleBadge;
        public LabelLocalization SaleText;

        private IAPRef _iapRef;

        public void Init(IAP.Product product, IAPRef iapRef, bool isFreeCard)
        {
            if (isFreeCard)
            {
                _iapRef = iapRef;
                HardCurrencyLabel.nonLocalizedText = Strings.GetStringFormat("LID_FREE");
                PriceLabel.nonLocalizedText = Strings.GetStringFormat("LID_FREE");
                MostPopular.SetActive(false);
                SaleBadge.SetActive(false);
                BonusLabel.gameObject.SetActive(false);

                var storeItem = Env.play.reference.Get<StoreItemRef>("item_gold_pack_6");
                Icon.Init(storeItem);
            }
            else
            {
                _iapRef = iapRef;

                var storeItem = Env.play.reference.Get<StoreItemRef>(_iapRef.Get_store_item_id());

                HardCurrencyLabel.nonLocalizedText = storeItem.Get_amount().ToString("n0");
                // The price comes from configuration, keyed by the lowercased product id, followed
                // by a localized currency suffix.
                PriceLabel.nonLocalizedText = IAPConfigs.GetIAPPrice(iapRef.product_id.ToLower()) + AGlucnUtils.GetString("glucn_rmb");

                Icon.Init(storeItem);

                var mostPopularLid = iapRef.Get_most_popular_text_lid();
                // An empty or missing text id hides the most-popular badge.
                var hasMostPopular = !string.IsNullOrEmpty(mostPopularLid);
                MostPopular.SetActive(hasMostPopular);
                if (hasMostPopular)
                {
                    MostPopularText.nonLocalizedText = Strings.GetString(mostPopularLid);
                }

                var salePercent = iapRef.Get_sale_ratio();
                var hasSale = salePercent > 0f;
                SaleBadge.SetActive(hasSale);
                if (hasSale)
                {
                    // Ratios are fractions: 0.25 shows 25, and 0.333 floors to 33.
                    var percentInt = Mathf.FloorToInt(salePercent * 100f);
                    SaleText.nonLocalizedText = Strings.GetStringFormat("LID_SALE_PERCENT", percentInt);
                }

                var bonusPercent = iapRef.Get_bonus_percent();
                // A zero or negative bonus hides the label; 0.5 shows as 50 through the same
                // floor.
                var hasBonus = bonusPercent > 0f;
                BonusLabel.gameObject.SetActive(hasBonus);
                if (hasBonus)
                {
                    var percentInt = Mathf.FloorToInt(bonusPercent * 100f);
                    BonusLabel.nonLocalizedText = Strings.GetStringFormat("LID_MORE_FREE_PERCENT", percentInt);
                }
            }
        }

        public string GetPriceOfIAP(IAPRef iapRef)
        {
            return "-1";
        }

        /// <summary>
        /// Uses the reference kept by Init, so Init must run first.
        /// </summary>
        public void Purchase()
        {
            Env.play.PurchaseIAP(_iapRef, false);
        }
    }
}
