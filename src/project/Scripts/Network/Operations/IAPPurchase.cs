/*
 * Buys one in-app product: it waits for the connection, opens the purchase system, buys, and
 * reports the outcome through events. Purchase, cancel, parental denial and transaction failure
 * all end in FinishWithSucceed, which reports success to Env.netflow so the queue moves on, and
 * then raises the matching event. Only a product validation failure and the timeout go through
 * FinishWithError and the error dialog. Unlike the DCP operations, Start neither waits a frame nor
 * enters modal mode.
 */
using System ;
using System.Linq ;
using UnityEngine ;
using Game.OperationCode ;
using Zenmetor.ContractKiller3 ;
using Zenmetor.ContractKiller3.Model ;
using Zenmetor.ContractKiller3.Game.Server ;
using NetworkAnalytics ;
using Zenmetor;

namespace Services
{
	public class IAPPurchase : Operation 
	{
		/// <summary>
		/// Selects which outcome event FinishWithSucceed raises.
		/// </summary>
		enum SuccessResult
        {
            Purchased,
            Canceled,
            DeniedByParentalControl,
            TransactionFailed,
        }

        OperationError error = null;
        GameAction operationSequence = null;

        // Input
        IAPRef iap = null;

        /// <summary>
        /// The code from the last transaction error, passed on to OnTransactionFailed.
        /// </summary>
        int iapErrorCode = 0;

        // Outcome
        public Action<Cmd_validateIAP> OnValidationQueued;
		public Action OnCanceled;
		public Action<int> OnTransactionFailed;
        public Action OnDeniedByParentalControl;

        // =============== OPERATION STATE ===============
        GameAction timeoutSequence = null;

        public IAPPurchase(IAPRef iap)
        {
            this.iap = iap;
        }

        public override string GetPrintout()
        {
			string result = base.GetPrintout() ;
			result += " | ProductID: " + iap.Get_product_id() ;
			return result ;
		}

		public override string GetDebugInfo()
        {
			return "IAPPurchase:" + iap.Get_product_id() ;
		}

		public override void Start()
		{
            NetworkAnalytics.Event.Started(NetworkAnalytics.Event.Type.IAPPurchase);

			base.Start() ;
			Reset() ;

			status.Set(Operation.Status.EXECUTING) ;

			// The attempt begins in the same step as the timeout, and the delay is read from
			// Env.netflow now.
			timeoutSequence = new ActionSequence(
				new ActionCall(()=>
				{
					AttemptOperation() ;
				}),
				new ActionDelayRealtimeSec(Env.netflow.GetOperationTimeout(OperationCode.IAPPurchase)),
				new ActionCall(()=>
				{
					// Times out only if the operation is still in the Started state after the
					// delay.
					if(actionState == ActionState.Started) {
						error.failCode = OperationFailCode.OperationTimeout ;
						FinishWithError() ;
					}
				})) ;
			timeoutSequence.Start() ;
		}

		private void Reset()
		{
			error = new OperationError() { oppCode = OperationCode.IAPPurchase } ;
		}

		public override void Retry()
		{
			base.Retry() ;
			Start() ;
		}

		private void AttemptOperation()
		{
			operationSequence = new ActionSequence(
				new ActionTrigger(()=>
				{
					return Env.gluon.IsConnectionEstablished() ;
				}),
				new ActionCall(()=>
				{
					// Init iaps
					Env.iaps.BeginIAPs(
						()=>
						{
						},
						()=>
						{
							error.failCode = OperationFailCode.IAPProductsValidationFail ;
							FinishWithError() ;
						}
					) ;
				}),
				new ActionTrigger(()=>
				{
					return Env.iaps.iapsState == IAPs.IAPsState.OPENED ;
				}),
				new ActionCall(()=>
				{
					Env.iaps.BuyIAP(
						iap,
						()=>
						{
							Cmd_validateIAP validateCmd =
								Env.cgs.GetQueue().LastOrDefault((cmd) => {
									return
										cmd is Cmd_validateIAP										&&
										(cmd as Cmd_validateIAP).associatedProductId == iap.Get_product_id()	&&
										( (cmd.state == CmdState.Serialized)	||
										  (cmd.state == CmdState.SentAndWaitingForResponse))	;
								}) as Cmd_validateIAP;
							
							if(validateCmd != null) {
								LangUtils.InvokeEvent<Cmd_validateIAP>(OnValidationQueued, validateCmd) ;
							}

							FinishWithSucceed(SuccessResult.Purchased) ;
						},
						()=>
						{
							FinishWithSucceed(SuccessResult.Canceled) ;
						},
                        (errCode, errDesc) => 
                        {
                            iapErrorCode = errCode;
							// Code 4 ends as DeniedByParentalControl without filling error. Other
							// codes are kept in error.message; for example, "Failed" with code 2
							// gives "Failed(errCode 2)".
							if(errCode == 4) {	// Handled separately!
								FinishWithSucceed(SuccessResult.DeniedByParentalControl) ;
                            } else {
							    error.failCode = OperationFailCode.IAPTransactionFail ;
							    error.message = errDesc + "(errCode " + errCode.ToString() + ")" ;
							    FinishWithSucceed(SuccessResult.TransactionFailed) ;
                            }
						}
					) ;
				})
			) ;
			operationSequence.Start() ;	
		}

		protected override void Release()
		{
			base.Release() ;
		}

		override public void Terminate()
		{
			base.Terminate() ;

			TerminateOperation() ;
		}

		/// <summary>
		/// Also ends the purchase as Canceled, so Terminate raises OnCanceled.
		/// </summary>
		private void TerminateOperation()
		{
			if(operationSequence != null) {
				operationSequence.Terminate() ;
			}

			if(timeoutSequence != null) {
				timeoutSequence.Terminate() ;
			}

			FinishWithSucceed(SuccessResult.Canceled) ;
		}

		/// <summary>
		/// Closing ends the purchase as Canceled, which also frees the running slot in Env.netflow.
		/// </summary>
		override public void Close()
		{
			base.Close() ;

			FinishWithSucceed(SuccessResult.Canceled) ;
		}

		private void FinishWithSucceed(SuccessResult result)
		{
			// Deinit iaps
			Env.iaps.EndIAPs() ;

			// Finish operation
			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.SUCCEEDED) ;

			Env.netflow.HandleOperationSucceed(this) ;
			
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.IAPPurchase);
			Finish() ;

			// The outcome event is raised after Finish, once Env.netflow has moved on.
			switch(result)
			{
				case SuccessResult.Purchased :
					LangUtils.InvokeEvent(OnSucceed) ;
					break ;
				case SuccessResult.Canceled :
					LangUtils.InvokeEvent(OnCanceled) ;
					break ;
				case SuccessResult.DeniedByParentalControl :
					LangUtils.InvokeEvent(OnDeniedByParentalControl) ;
					break ;
				case SuccessResult.TransactionFailed :
					LangUtils.InvokeEvent<int>(OnTransactionFailed, iapErrorCode) ;
					break ;
			}
		}

		private void FinishWithError()
		{
			// Deinit iaps
			Env.iaps.EndIAPs() ;

			TerminateOperation() ;

			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.FAILED) ;

			// Records the product id as the error source.
			error.source = iap.Get_product_id() ;

			Env.netflow.HandleOperationException(this, error) ;
			
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.IAPPurchase);
			Finish() ;
		}
	}
}
