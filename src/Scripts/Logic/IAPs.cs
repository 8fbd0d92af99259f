/*
 * Gates in-app purchases on product validation. StartUp subscribes to the IAP validation callback
 * and requests validation of every product id in the IAPRef config. This moves validationState
 * from NONE to STARTED, and to SUCCESSED when the callback arrives. BeginIAPs runs an action
 * sequence that waits for validation to settle, switches iapsState to OPENED and starts IAP
 * processing on success, then reports ready or failed after a short real-time delay. BuyIAP
 * requires OPENED; EndIAPs and Restart terminate the running sequences.
 */
using System.Linq;
using Foundation.Tasks;
using zenmetor.Gluon;
using Zenmetor;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.Network;
using Zenmetor.Localization;

namespace Services {
	public class IAPs : Service
	{
		public enum IAPsState
		{
			CLOSED,
			OPENING,
			OPENED
		}

		public class Logger : LoggerSingleton<Logger>
		{
			public Logger() { SetLoggerName("GlobalLogger.IAPs"); }
		}

		private class Transaction
		{
			public enum State
			{
				PROCESSING,
				COMPLETE,
				CANCELED,
				FAILED
			}
		
			public State state;
			public string productId;
			public string transactionId;
			public string result_receipt;
			public int result_errorCode;
			public string result_errorMessage;
		}

		public class SaleState
		{
			public float salePrice;
		}

		public IAPsState iapsState = IAPsState.CLOSED;

		private enum IAPsValiding {
			NONE,
			STARTED,
			SUCCESSED,
			FAILED
		}

		/// <summary>
		/// Read by ValidateProducts, the BeginIAPs sequence and GetIAPSaleState; only the
		/// validation callback handler sets SUCCESSED.
		/// </summary>
		IAPsValiding validationState = IAPsValiding.NONE;

		public override void StartUp()
		{
			base.StartUp();
			IAP.onProductsValidated += Handle_IAPProductsValidationResult;

			ValidateProducts();
		}

		void ValidateProducts() {
			// Calls are ignored while validation is in progress or after it has succeeded, so
			// BeginIAPs can call this on every run.
			if(validationState == IAPsValiding.NONE || validationState == IAPsValiding.FAILED) {
				validationState = IAPsValiding.STARTED;

				productsInConfig = Env.play.reference.GetAll<IAPRef>().Select(iap => iap.Get_product_id());

				IAP.ValidateProducts(productsInConfig.ToArray());
			}
		}

		private void Handle_IAPProductsValidationResult(bool listChanged) {
			ADebug.Log("DDD: IAPs.Handle_IAPProductsValidationResult");
			// listChanged is not examined; any validation callback counts as success.
			Handle_IAPProductsValidationSucessfull();
		}

		private void Handle_IAPProductsValidationFailed() {
			validationState = IAPsValiding.FAILED;
		}

		private void Handle_IAPProductsValidationSucessfull() {
			validationState = IAPsValiding.SUCCESSED;
		}

		System.Collections.Generic.IEnumerable<string> productsInConfig = new System.Collections.Generic.List<string>();

		System.Collections.Generic.List<Transaction> activeTransactions = new System.Collections.Generic.List<Transaction>();
		System.Collections.Generic.List<string> productsBeingValidatedOnServer = new System.Collections.Generic.List<string>();

		GameAction buyIAPOperationSequence;
		GameAction beginIAPsOperationSequence;

		public void BeginIAPs(System.Action onIAPsReady, System.Action onIAPsFailed) {
			// Any previous open sequence is stopped, so only the newest one reports to its
			// callbacks.
			if(beginIAPsOperationSequence != null) {
				beginIAPsOperationSequence.Terminate();
			}

			iapsState = IAPsState.OPENING;
			// The trigger compares enum values. STARTED is 1, so the wait ends once
			// validationState reaches SUCCESSED (2) or FAILED (3).
			beginIAPsOperationSequence = new ActionSequence(
				new ActionCall(() => { ValidateProducts(); }),
				new ActionTrigger(() => { return (int)validationState > (int)IAPsValiding.STARTED; }),
				new ActionCall(() => {
					if(validationState == IAPsValiding.SUCCESSED && iapsState == IAPsState.OPENING) {
						iapsState = IAPsState.OPENED;
						IAP.StartProcessing();
					}
				}),
				new ActionDelayRealtimeSec(0.1f),
				new ActionCall(() => {
					// On failure iapsState falls back to CLOSED, so BuyIAP throws until a later
					// BeginIAPs succeeds.
					if(validationState == IAPsValiding.SUCCESSED) {
						LangUtils.InvokeEvent(onIAPsReady);
					} else {
						iapsState = IAPsState.CLOSED;

						LangUtils.InvokeEvent(onIAPsFailed);
					}
				})
			);

			beginIAPsOperationSequence.Start();
		}

		public void EndIAPs() {
			if(beginIAPsOperationSequence != null) {
				beginIAPsOperationSequence.Terminate();
			}
			if(buyIAPOperationSequence != null) {
				buyIAPOperationSequence.Terminate();
			}
		}

		public IAP.Product GetProductInfo(IAPRef iap) {
			return IAP.validatedProducts.FirstOrDefault(p => p.productIdentifier == iap.Get_product_id());
		}

		Transaction FindActiveTransactionForProduct(string productId) {
			Transaction transaction = activeTransactions.FirstOrDefault(t => t.productId == productId);
			return transaction;
		}

		public void RestoreLostTransactionsIfAny(System.Action action) {
			// The same callback is passed for success and failure, so the caller is notified
			// either way.
			BeginIAPs(action, action);
		}

		public void BuyIAP(IAPRef iap, System.Action onIAPComplete, System.Action onIAPCanceled, System.Action<int, string> onIAPTransactionFailed) {
			if(buyIAPOperationSequence != null) {
				buyIAPOperationSequence.Terminate();
			}

			// Purchases are allowed only after a BeginIAPs run has reached OPENED.
			if(iapsState != IAPsState.OPENED) {
				throw new System.Exception("IAPS: Cannot process iaps purchase in illegal IAPs state.");
			}

			string productId = iap.Get_product_id();
			
			Transaction transaction = new Transaction();
			transaction.productId = productId;
			
			buyIAPOperationSequence.Start();
		}

		public static void GetPriceAndCurrency(IAPRef iap, string productId, out decimal price, out string currency) {
			// The price comes from the config default price, not from the store; the currency is
			// always the fixed string "USD".
			price = (decimal)iap.Get_default_price();
			currency = "USD";
		}

		public override void Update()
		{
			base.Update();
		}

		public void Restart()
		{
			productsBeingValidatedOnServer.Clear();
			IAP.StopProcessing();
			activeTransactions.Clear();
			EndIAPs();
		}
		
		public void FinalizeServerValidationForProduct(string productId) {
			IAP.FinalizeTransaction(productId);
			productsBeingValidatedOnServer.Remove(productId);
		}
		
		public SaleState GetIAPSaleState(IAPRef iap) {
			// No sale state is reported until product validation has succeeded.
			if(validationState != IAPsValiding.SUCCESSED) {
				return null;
			}
			
			var product = IAP.validatedProducts.FirstOrDefault(p => p.productIdentifier == iap.Get_product_id());
			// Any difference between the store price, cast to float, and the config default counts
			// as a sale, even a higher price. For example, a default of 4.99 against a store price
			// of 2.99 gives a salePrice of 2.99, while equal prices return null.
			if(product != null && (float)product.price != iap.Get_default_price()) {
				return new SaleState { salePrice = (float)product.price };
			}
			
			return null;
		}

		/// <summary>
		/// Error ! customer_error_iap_network_error NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN.
		/// </summary>
		public void PurchaseTStore()
		{
			// A login error of EMPTY_EDGELB_RESPONSE shows the network-error dialog instead of
			// purchasing. Otherwise a purchase starts only when Env.iapRef is set.
			if (Gluon.Instance.loginError == ErrorType.EMPTY_EDGELB_RESPONSE)
			{
				ADebug.Log("DDD: Not reachable");

				StandardDialog.CreateOK(Strings.GetParticularString("Dialog caption for network error", "NETWORK ERROR"), 
				                        Strings.GetParticularString("Dialog message for network error",
				                                                    "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN"),null);
			}

			else if (Env.iapRef != null)
			{
				ADebug.Log("DDD: Reachable");
				Env.play.PurchaseIAP(Env.iapRef, false);
			}
		}
	}
}
