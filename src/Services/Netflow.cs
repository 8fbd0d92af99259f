/*
 * Runs network operations one at a time and turns their failures into error dialogs.
 * ExecuteOperation starts an operation at once when nothing is running and the queue is empty;
 * otherwise it appends the operation to the queue. Only HandleOperationSucceed clears the running
 * operation and starts the next queued one, in first-in, first-out order. Operations report back
 * through HandleOperationSucceed and HandleOperationException, and read their timeouts from the
 * table here. Status flags can hold back the latest error until EnableExceptionsHandling runs, or
 * let the auto-resolver attach a Retry, Close or update action to the operation's OnFinish instead
 * of showing a dialog.
 */
using  UnityEngine ;
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;

using Zenmetor.Localization ;
using Game.OperationCode ;
using NetworkAnalytics ;

namespace Services
{
	public class Netflow : Service 
	{
		/// <summary>
		/// Timeout in seconds for each operation code. Operations read it when they build their
		/// timeout sequence, and SetOperationTimeout can replace it, for example with
		/// server-supplied values. A code missing from this table makes GetOperationTimeout throw
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<OperationCode,int> operationTimeouts = new Dictionary<OperationCode,int> {
			{OperationCode.ZenmetorOnInit, 40},
			{OperationCode.DCPUpdate, 30},
			{OperationCode.StatusCheck, 20},
			{OperationCode.ServerRequest, 50},
			{OperationCode.IAPPurchase, 30},
			{OperationCode.ZenmetorOnAuthenticate, 15},
			{OperationCode.ZenmetorOnCGSMessage, 15},
			{OperationCode.ZenmetorOnLBPlayerEntry, 20},
			{OperationCode.ZenmetorOnLBEntriesByRankRange, 30},
			{OperationCode.ZenmetorOnABTesting, 10},
			{OperationCode.ZenmetorOnMail, 10},
			{OperationCode.RequestFindOpponent, 30},
			{OperationCode.RequestDuplicate, 7},
			{OperationCode.NetworkConnection, 7},
		} ;

		/// <summary>
		/// Bits combined in status; each one is set and cleared on its own.
		/// </summary>
		[Flags]
		public enum Status
		{
			/// <summary>
			/// While set, HandleOperationException stores the error for later instead of handling
			/// it.
			/// </summary>
			DefferExceptionHandling         = 1 << 0,
			FlushingOperations              = 1 << 1,
			/// <summary>
			/// While set, errors that would show a Retry, RetryOrClose, Close or Update dialog are
			/// resolved automatically when the operation finishes.
			/// </summary>
			AutoResolverException           = 1 << 2,
		}

		/// <summary>
		/// Restart replaces this with a new wrapper, which clears every flag at once.
		/// </summary>
		public FlagsWrapper<Status>     status = new FlagsWrapper<Status>() ;
	
		/// <summary>
		/// The running operation. While it is non-null, ExecuteOperation queues new work, and only
		/// errors from this operation are handled.
		/// </summary>
		private Operation               ongoingOperation = null ;
		private List<Operation>         pendingOperations = new List<Operation>() ;
	
		/// <summary>
		/// Holds only the most recent deferred error; a later one overwrites it.
		/// </summary>
		private Operation               pausedExceptionOpp = null ;
		private OperationError          pausedExceptionErr = null ;
        
		private GameAction              flushingOperation = null ;

		/// <summary>
		/// Adds or replaces the entry. Operations that start later use the new value; one already
		/// counting keeps the value it read at its start.
		/// </summary>
		public void SetOperationTimeout(OperationCode opp, int maxTimeSec)
		{
			operationTimeouts[opp] = maxTimeSec ;
		}
		public int GetOperationTimeout(OperationCode opp)
		{
			return operationTimeouts[opp] ;
		}

		/// <summary>
		/// Re-enabling error handling may immediately show a held-back error. The auto-resolver is
		/// then turned off before onFinished is invoked, and queued operations stay queued.
		/// </summary>
		public void FlushOperationsQueue(Action onFinished)
		{
			EnableExceptionsHandling() ;
			DisableAutoResolver() ;
			
			LangUtils.InvokeEvent(onFinished) ;
		}

		public void ExecuteOperation(Operation operation)
		{
			// A new operation waits whenever anything is queued, even if nothing is running, so
			// submission order is kept.
			if(pendingOperations.Count == 0 && ongoingOperation == null) {

				StartOperation(operation) ;
			} else {

				pendingOperations.Add(operation) ;
			}
		}

		private void StartNextOperationInQueue()
		{
			if(pendingOperations.Count > 0) {

				Operation operation = pendingOperations[0] ;
				// The head is removed before it starts, so the running operation is never also in
				// the queue.
				pendingOperations.Remove(operation) ;
				StartOperation(operation) ;
			}
		}
		
		public void EnableExceptionsHandling()
		{
			status.Reset(Status.DefferExceptionHandling) ;
			// The stored pair is cleared before the replay. The replay is still dropped if that
			// operation is no longer the running one.
			if(pausedExceptionOpp != null) {
				Operation opp = pausedExceptionOpp ;
				OperationError err = pausedExceptionErr ;
				pausedExceptionOpp = null ;
				pausedExceptionErr = null ;
				HandleOperationException(opp, err) ;
			}
		}
		/// <summary>
		/// Any held-back error is discarded, so it is not shown even after handling is re-enabled.
		/// </summary>
		public void DisableExceptionsHandling()
		{
			status.Set(Status.DefferExceptionHandling) ;
			pausedExceptionErr = null ;
			pausedExceptionOpp = null ;
		}

		public void EnableAutoResolver()
		{
			status.Set(Status.AutoResolverException) ;
		}
		public void DisableAutoResolver()
		{
			status.Reset(Status.AutoResolverException) ;
		}

		private void StartOperation(Operation operation)
		{
			ongoingOperation = operation ;
			operation.Start() ;
		}

		/// <summary>
		/// Clears the running slot and starts the next queued operation. In the operations shown,
		/// this runs before their own Finish and OnSucceed.
		/// </summary>
		public void HandleOperationSucceed(Operation opp)
		{
			pendingOperations.Remove(ongoingOperation) ;
			ongoingOperation = null ;

			StartNextOperationInQueue() ;
		}

		/// <summary>
		/// Errors from an operation that is no longer running are ignored. Otherwise this picks a
		/// caption, message and dialog type from failCode, appends an error-code line, and either
		/// leaves the error to auto-resolution or dispatches it to Env.networkWatchdog. The running
		/// operation is not cleared here, so the queue stays blocked until that operation reports
		/// success or Restart runs.
		/// </summary>
		public void HandleOperationException(Operation opp, OperationError error)
		{
			if(opp != ongoingOperation) {
				return ;
			}

			if(status.Has(Status.DefferExceptionHandling)) {
				pausedExceptionOpp = opp ;
				pausedExceptionErr = error ;
				return ;
			}

			// These defaults apply to any failCode not matched below: "UNKNOWN ERROR" with a Close
			// dialog and the error code appended.
			String          caption                 = Strings.GetParticularString("Dialog caption for network error", "NETWORK ERROR") ;
			String          message                 = Strings.GetParticularString("Dialog message for network error", "UNKNOWN ERROR") ;
			Zenmetor.ContractKiller3.ErrorDialogType               dialogType              = Zenmetor.ContractKiller3.ErrorDialogType.Close ;
			bool            autoCloseOnErrorDialog  = false ;
			bool            appendErrorCode         = true ;
			bool            allowRetryByDuplicate   = false ;

            Debug.LogError("From Unity log error.failCode = " + error.failCode);
			switch(error.failCode) {

				case OperationFailCode.OperationTimeout : {

					message      = Strings.GetParticularString("Dialog message for network error", "UNABLE TO CONNECT TO SERVER. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN") ;
					// canBeRetried chooses between Retry and Restart. The DCP operations shown set
					// it to false, so their timeouts end in Restart.
					if(error.canBeRetried) {
						dialogType = Zenmetor.ContractKiller3.ErrorDialogType.Retry ;
					} else {
						dialogType = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
					}
				} break ;
				case OperationFailCode.AuthenticationFail 		:
				case OperationFailCode.AuthenticationTimeout : {

					message      = Strings.GetParticularString("Dialog message for network error", "UNABLE TO CONNECT TO SERVER. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN") ;
					dialogType   = Zenmetor.ContractKiller3.ErrorDialogType.Retry ;
				} break ;
				// No buttons and no error code, so the dialog offers no action.
				case OperationFailCode.PlayerIsBanned : {

					caption      = Strings.GetParticularString("Dialog caption", "ERROR") ;
					message      = Strings.GetParticularString("Dialog message for network error", "YOU ARE BANNED!") ;
					allowRetryByDuplicate   = false ;
					appendErrorCode         = false ;
					dialogType   = Zenmetor.ContractKiller3.ErrorDialogType.NoButtons ;
				} break ;

				case OperationFailCode.ServerResponseTimeout   : 
				case OperationFailCode.ServerResponsedFail     : 
				case OperationFailCode.ServerExchangeLost      : 
				case OperationFailCode.GluonMessageError       : 
				case OperationFailCode.GluonException          : {

					// A retriable server or connection error gets a Retry dialog with the generic
					// network message.
					if(error.canBeRetried) {
						message    = Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN") ;
						dialogType = Zenmetor.ContractKiller3.ErrorDialogType.Retry ;
					} else {

                        // When localizedMessage is true, the default "UNKNOWN ERROR" message is
                        // kept.
                        if (!error.localizedMessage)
                            message = Strings.GetParticularString("Dialog message for network error", "FAILED TO SYNCHRONIZE WITH SERVER");

						dialogType = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
					}
				} break ;

				case OperationFailCode.IAPProductsValidationFail : {
					message      = Strings.GetParticularString("Dialog message for network error", "UNABLE TO COMPLETE TRANSACTION. PLEASE TRY AGAIN") ;
					dialogType   = Zenmetor.ContractKiller3.ErrorDialogType.RetryOrClose ;
				} break ;

				case OperationFailCode.IAPTransactionFail : {

					message      = Strings.GetParticularString("Dialog message for network error", "UNABLE TO COMPLETE TRANSACTION. PLEASE TRY AGAIN") ;
					dialogType   = Zenmetor.ContractKiller3.ErrorDialogType.Close ;
				} break ;
				
				// Purchase validation failures always lead to Restart, whether or not the error
				// can be retried.
				case OperationFailCode.IAPPurchaseValidationFail 	:
				case OperationFailCode.IAPPurchaseValidationReject 	:	{
					message      = Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. THE GAME WILL NOW RESTART") ;
					dialogType   = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
				} break ;

				// DCP Fails
				case OperationFailCode.DCPFailed        : 
				case OperationFailCode.DCPConfigsFailed : {
					message = Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN") ;
					dialogType = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;

					// A failed StatusCheck hides the error code but still restarts.
					if(error.oppCode == OperationCode.StatusCheck) {
						appendErrorCode = false ;
					}
				} break ;

				// Both version cases produce an Update dialog. When auto-resolved, they open the
				// update URL instead.
				case OperationFailCode.DCPClientObsolete    :
				case OperationFailCode.DCPClientDeprecated  : {
					caption                 = Strings.GetParticularString("Dialog caption", "VERSION UPDATE") ;
					message                 = Strings.GetParticularString("Dialog message for network error", "A NEW VERSION OF THE GAME IS REQUIRED. PLEASE UPDATE  THE GAME TO CONTINUE PLAYING") ;
					allowRetryByDuplicate   = false ;
					appendErrorCode         = false ;
					dialogType              = Zenmetor.ContractKiller3.ErrorDialogType.Update ;

				} break ;

				case OperationFailCode.ServerChangedVersion : {
					caption                 = Strings.GetParticularString("Dialog caption", "CONTENT UPDATE") ;
					message                 = Strings.GetParticularString("Dialog message for network error", "NEW CONTENT IS AVAILABLE. PLEASE, RESTART THE GAME") ;
					allowRetryByDuplicate   = false ;
					appendErrorCode         = false ;
					dialogType              = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
				} break ;

				case OperationFailCode.ServerMaintenance : {
					caption                 = Strings.GetParticularString("Dialog caption for network maintenance", "SERVER MAINTENANCE") ;
					// Maintenance and throttle dialogs show the server's text from error.message,
					// without an error code.
					message                 = error.message ;
					allowRetryByDuplicate   = false ;
					appendErrorCode         = false ;
					dialogType              = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
				} break ;

				case OperationFailCode.ServerThrottle : {
					caption                 = Strings.GetParticularString("Dialog caption for network maintenance", "SERVER OVERLOADED") ;
					message                 = error.message ;
					allowRetryByDuplicate   = false ;
					appendErrorCode         = false ;
					dialogType              = Zenmetor.ContractKiller3.ErrorDialogType.Restart ;
				} break ;
			}
           
			allowRetryByDuplicate = false;
			// Example: the template "ERROR CODE {0}" gets the error path substituted into it,
			// while the template "ERROR CODE" gets the path appended after a space. The error-code
			// line comes after a blank line.
			if(appendErrorCode) {
				string  template = Strings.GetParticularString("Error message", "ERROR CODE") ;
				message = message + "\n\n" + (template.Contains("{0}") ? string.Format(template, error.GetErrorPath()) : string.Format("{0} {1}",template,error.GetErrorPath()));
			}

            Debug.LogError("From Unity log errorDialogType = " + dialogType);

			if(autoCloseOnErrorDialog && dialogType == Zenmetor.ContractKiller3.ErrorDialogType.Close) {

				Close() ;
			} else {
				// First, handle autoresolve fails 
				if(status.Has(Status.AutoResolverException))
				{
					// finishAction is declared before the lambdas are built so each lambda can
					// unsubscribe itself, which makes the action run only on the first OnFinish.
					System.Action<GameAction> finishAction = null;
					// Restart and NoButtons have no automatic action here, so they fall through to
					// the normal dialog below.
					switch(dialogType)
					{
						case Zenmetor.ContractKiller3.ErrorDialogType.RetryOrClose :
						case Zenmetor.ContractKiller3.ErrorDialogType.Retry :
						{
							finishAction = (GameAction obj) => {
								Retry();
								opp.OnFinish -= finishAction;
								} ;
						}
						break;
						
						case Zenmetor.ContractKiller3.ErrorDialogType.Close :
						{
							finishAction = (GameAction obj) => {
								Close();
								opp.OnFinish -= finishAction;
								} ;
						}
						break;
						
						case Zenmetor.ContractKiller3.ErrorDialogType.Update :
						{
							finishAction = (GameAction obj) => {
								Application.OpenURL(ForcedUpdate.GetUpdateURL()) ;
								opp.OnFinish -= finishAction;
								} ;
						}
						break;
					}
					if(finishAction != null)
					{
						opp.OnFinish += finishAction;
						// Returning here means no dialog is dispatched for this error.
						return;
					}
				}

				NetworkErrorDesc desc = new NetworkErrorDesc();
				desc.caption	= caption;
				desc.message	= message;
				desc.dialogType = dialogType;
				if (allowRetryByDuplicate)
					desc.printoutUI = error.GetPrintoutForUI();
				Env.networkWatchdog.ErrorDispatch(desc);
			}
		}

		/// <summary>
		/// Clears all status flags, including deferral. It terminates the running operation unless
		/// it is already finished or terminated, forgets any held error, and drops every queued
		/// operation without starting it. An exception from Terminate is swallowed so the rest of
		/// the reset still runs.
		/// </summary>
		public void Restart()
		{
			status = new FlagsWrapper<Status>() ;

			if(ongoingOperation != null) {
				try {
					if(ongoingOperation.actionState != ActionState.Finished && ongoingOperation.actionState != ActionState.Terminated) {
						ongoingOperation.Terminate() ;
					}
				} catch(Exception) {
					// exception is OK
				}
			}
			ongoingOperation = null ;
			pausedExceptionErr = null ;
			pausedExceptionOpp = null ;

			if(flushingOperation != null) {
				flushingOperation.Terminate() ;
			}

			pendingOperations.Clear() ;
			DisableAutoResolver() ;

			Env.networkWatchdog.Reset() ;
			Env.networkWatchdog.ClearDialogs();
		}

				
		/// <summary>
		/// With nothing running this does nothing. The operations shown respond by running their
		/// whole Start again.
		/// </summary>
		public void Retry()
		{
			if(HasOngoingOperation()) {
				ongoingOperation.Retry() ;
			}
		}

		/// <summary>
		/// The watchdog is reset even when no operation is running.
		/// </summary>
		public void Close()
		{
			if(HasOngoingOperation()) {
				ongoingOperation.Close() ;
			}

			Env.networkWatchdog.Reset() ;
		}

		public bool HasOngoingOperation()
		{
			return ongoingOperation != null ;
		}

		public string GetDebugInfo()
		{
			// Example output: "Queue: A | B | Ongoing: C", where each part comes from that
			// operation's GetDebugInfo.
			string s = "Queue: " + pendingOperations.JoinToString((o)=>o.GetDebugInfo(), " | ") ;

			if(ongoingOperation != null) {
				s += " | Ongoing: " + ongoingOperation.GetDebugInfo() ;
			}
			return s ;
		}
	}
}
