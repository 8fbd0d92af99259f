/*
 * Fetches the environment configuration and sets up networking from it. It applies server timeouts
 * and the retry limit, then initialises and connects Env.gluon, whose connection later operations
 * wait for. Start enters modal mode one frame later and sends the request, while a timeout
 * sequence fails the operation if it is still running after the configured delay. The outcome goes
 * back to Env.netflow, and Retry runs Start again with a new error object.
 */
using System ;
using UnityEngine ;
using Game.OperationCode ;
using Zenmetor.ContractKiller3 ;
using NetworkAnalytics ;
using Zenmetor;

namespace Services
{
	public class ZenmetorOnInit : Operation
	{
		OperationError				error = null ;

		// =============== OPERATION STATE ===============
		GameAction					operationSequence = null ;
		/// <summary>
		/// Invoked with the raw result before any part of it is applied.
		/// </summary>
		public Action < DCPGetEnvironment.Result > OnDCPGetEnvironmentSuccess = null ;

		GameAction                  timeoutSequence = null ;

		public ZenmetorOnInit()
		{
		}

		public override string GetPrintout()
		{
			return base.GetPrintout() ;
		}

		public override void Start()
		{
			NetworkAnalytics.Event.Started(NetworkAnalytics.Event.Type.ZenmetorOnInit);

			base.Start() ;
			Reset() ;

			status.Set(Operation.Status.EXECUTING) ;

			// The delay is read here, so server timeouts applied during this run affect only
			// operations that start later.
			timeoutSequence = new ActionSequence(
				new ActionWait1Frame(),
				new ActionCall(()=>
                               {
					EnterModalMode() ;
					AttemptOperation() ;
				}),
				new ActionDelayRealtimeSec(Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnInit)),
				new ActionCall(()=>
                               {
					if(actionState == ActionState.Started) {
						error.failCode = OperationFailCode.OperationTimeout ;
						FinishWithError() ;
					}
				})) ;
			timeoutSequence.Start() ;
		}

		private void Reset()
		{
			error = new OperationError() { oppCode = OperationCode.ZenmetorOnInit } ;
		}

		public override void Retry()
		{
			base.Retry() ;
			Start() ;
		}

		private void AttemptOperation()
		{
			operationSequence = new ActionSequence(new ActionCall( ()=>
			                                                      {
				// Update Splash screen 
				operationStatus.text = Zenmetor.Localization.Strings.GetParticularString("Message when game tries to initialize network","LID_INITIALIZING") ;
			}),
			                                       new DCPGetEnvironment(
				EndPointData.GetConfigsUrl(Env.props), true,
				(result) => {

				LangUtils.InvokeEvent(OnDCPGetEnvironmentSuccess, result) ;

				// The PvP throttle lock is cleared only when CanAvoidMaintenance returns true;
				// otherwise it is left as it was.
				if (DCPGetEnvironment.CanAvoidMaintenance())
					Env.pvpLockedByThrottle = false;
				
				if(result.environmentState.timeouts != null) {
					// Each pair replaces one operation's timeout in Env.netflow, including the one
					// DCPUpdate reads when it starts.
					foreach(var pair in result.environmentState.timeouts) {
						Env.netflow.SetOperationTimeout(pair.Key, pair.Value) ;
					}
				}
                
				Env.networkWatchdog.SetMaxRetryCount(result.environmentState.maxRetryCount) ;
				Env.gluon.Initialize(result.environmentState.cgsId, result.environmentState.gameId, ZenmetorOnConfig.GetEdgeDistributorUrl()) ;
				// Connect only begins the connection; success is reported without waiting for it,
				// and later operations wait on IsConnectionEstablished.
				Env.gluon.Connect() ;

				FinishWithSucceed() ;
			},
			() => 				{
				error.failCode = OperationFailCode.DCPClientObsolete ;
				FinishWithError() ;
			},
			() => 				{
				error.failCode = OperationFailCode.DCPClientDeprecated ;
				FinishWithError() ;
			},
			() => 				{
				error.failCode = OperationFailCode.DCPConfigsFailed ;
				FinishWithError() ;
			},
			(exception) => 				{
				// The exception's message and stack trace are kept in error for the dialog and its
				// printout.
				error.failCode = OperationFailCode.DCPFailed ;
				error.message = exception.Message ;
				error.printout = "StackFrames: " + exception.StackTrace ;

				FinishWithError() ;
			},operationStatus)
			);

			operationSequence.Start() ;
		}

		protected override void Release()
		{
			base.Release() ;
		}

		private void TerminateOperation()
		{
            NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.ZenmetorOnInit);

			if(operationSequence != null) {
				operationSequence.Terminate() ;
			}

			if(timeoutSequence != null) {
				timeoutSequence.Terminate() ;
			}
		}

		public override void Terminate ()
		{
			base.Terminate() ;
			TerminateOperation() ;
		}

		private void FinishWithSucceed()
		{
			// Modal mode is left even when the operation was terminated, which balances the call
			// made in Start.
			LeaveModalMode() ;

			if(actionState == ActionState.Terminated) {
				return ;
			}

			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.SUCCEEDED) ;

			Env.netflow.HandleOperationSucceed(this) ;
			
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.ZenmetorOnInit);
			Finish() ;
			
			LangUtils.InvokeEvent(OnSucceed) ;
		}

		private void FinishWithError()
		{
			LeaveModalMode() ;

			if(actionState == ActionState.Terminated) {
				return ;
			}

			// Stops both sequences and records the analytics finish event before the failure is
			// reported.
			TerminateOperation() ;

			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.FAILED) ;
            
			// Makes Env.netflow choose Restart for a timeout or a non-retriable failure.
			error.canBeRetried = false ;
            
			Env.netflow.HandleOperationException(this, error) ;
			Finish() ;
		}
	}
}
