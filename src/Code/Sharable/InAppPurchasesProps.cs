using System;

namespace Zenmetor.ContractKiller3 {
    // The in-app purchase part of GameProperties: the sound looped while a purchase is celebrated.
    [Serializable]
    public class InAppPurchasesProps {
        public string PurchaseCongratoLoopSound = "purchase_congrato_loop";
    }
}
