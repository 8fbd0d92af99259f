/*
 * Waits for the network connection, then downloads game content and applies it: A/B test ids,
 * references and overrides. Start enters modal mode one frame later and launches the attempt. A
 * timeout sequence fails the operation only if the connection is still missing when the delay
 * ends. The outcome goes back to Env.netflow, and Retry runs Start again from a reset state.
 */
using System ;
using UnityEngine ;
using Game.OperationCode ;
using Zenmetor.ContractKiller3 ;
using NetworkAnalytics ;
using Zenmetor;

namespace Services
{
	public class DCPUpdate : Operation
	{
		OperationError				error = null ;

		/// <summary>
		/// Limits the reconnect-and-retry cycles triggered by an ARINV exception.
		/// </summary>
		int                     MAX_ARINV_RETRY_ATTEMPTS = 3;

		// =============== OPERATION STATE ===============
		GameAction					operationSequence = null ;
		/// <summary>
		/// Set once the connection exists. From then on the timeout check no longer applies, so the
		/// content download itself has no time limit here.
		/// </summary>
		bool						authenticated = false ;
		/// <summary>
		/// Counts ARINV retries since the last Reset.
		/// </summary>
		int                     	abTestingAttempts = 0;

		GameAction                  timeoutSequence = null ;
        
		public DCPUpdate()
		{
		}

		public override string GetPrintout()
		{
			return base.GetPrintout() ;
		}

		public override void Start()
		{
            NetworkAnalytics.Event.Started(NetworkAnalytics.Event.Type.DCPUpdate);

			base.Start() ;
			// Reset gives each run, including a retried one, a new error object and a zero retry
			// count.
			Reset() ;

			status.Set(Operation.Status.EXECUTING) ;

			// The timeout is read now, so values that Env.netflow receives later do not change
			// this run.
			timeoutSequence = new ActionSequence(new ActionWait1Frame(),
			                                     new ActionCall(()=>
                                 {
                                 EnterModalMode();

				AttemptOperation();
			}),
			                                     new ActionDelayRealtimeSec(Env.netflow.GetOperationTimeout(OperationCode.DCPUpdate)),
			                                     new ActionCall(()=>
                                 {
				// A timeout is reported only while the operation is still waiting for the
				// connection and is still in the Started state.
				if(authenticated == false && actionState == ActionState.Started) {
					error.failCode = OperationFailCode.OperationTimeout;
					FinishWithError();
				}
			})) ;
			timeoutSequence.Start() ;
		}

		private void Reset()
		{
			authenticated = false ;
			error = new OperationError() { oppCode = OperationCode.DCPUpdate } ;
			abTestingAttempts = 0 ;
		}

		public override void Retry()
		{
			base.Retry() ;
			Start() ;
		}

		private void AttemptOperation()
		{
			// Stops any earlier attempt so that an ARINV retry never leaves two sequences running.
			// authenticated is not reset here, so the timeout stays off during retries.
			if(operationSequence != null) {
				operationSequence.Terminate() ;
			}

			operationSequence = new ActionSequence(new ActionCall( ()=>
			                                                      {
				// Update Splash screen 
				operationStatus.text = Zenmetor.Localization.Strings.GetParticularString("Message when game tries to connect to server","LID_AUTHENTICATING") ;
            }
            ),
            new ActionTrigger(() =>
           {
				return Env.gluon.IsConnectionEstablished() ;
			}
			),
            new ActionCall( ()=>
           {
				authenticated = true ;
			}),
            new DCPGetContent(
			                (result) => 
                {

				// Each missing A/B key is stored as "Unresolved".
				if(result.ABTestingResolve != null) {
					if( result.ABTestingResolve.TryGetValue( "VariantId", out Env.ids.abTestingVariantID ) == false ) {
						Env.ids.abTestingVariantID = "Unresolved" ;
					}

					if( result.ABTestingResolve.TryGetValue( "referenceId", out Env.ids.abTestingReferenceID ) == false ) {
						Env.ids.abTestingReferenceID = "Unresolved" ;
					}

					if( result.ABTestingResolve.TryGetValue( "reference", out Env.ids.abTestingReferenceURL ) == false ) {
						Env.ids.abTestingReferenceURL = "Unresolved" ;
					}

					if( result.ABTestingResolve.TryGetValue( "reference_override", out Env.ids.abTestingReferenceOverrideURL ) == false ) {
						Env.ids.abTestingReferenceOverrideURL = "Unresolved" ;
					}
				}

                Env.ab_group = result.ABTestingVariantId;

				Env.play.AssignReference(result.reference);
				Env.play.CacheAllReferences() ;

				// Overrides are initialised only when the server sends them, after references are
				// cached and before they are refreshed.
				if(result.reference_override != null) {
					Env.overrides.Init(result.reference_override, Env.OnOverrideChanged) ;
				}

				Env.play.RefreshAllReferences() ;

				FinishWithSucceed() ;
			},
			() =>
                {
				error.failCode = OperationFailCode.DCPClientObsolete ;
				FinishWithError() ;
			},
			() =>
                {
				error.failCode = OperationFailCode.DCPClientDeprecated ;
				FinishWithError() ;
			},
			() =>
                {
				error.failCode = OperationFailCode.DCPConfigsFailed ;
				FinishWithError() ;
			},
			(exception) =>
				{
					// Example with a limit of 3: ARINV exceptions arriving at counts 0, 1 and 2
					// each reconnect and retry; the fourth fails with DCPFailed.
					if( LangUtils.AsAbbreviature(exception.Message) == "ARINV"
                     && abTestingAttempts < MAX_ARINV_RETRY_ATTEMPTS ) {
						Env.gluon.ReConnect() ;
                        abTestingAttempts ++;
						AttemptOperation() ;
						return ;
					}

					error.failCode = OperationFailCode.DCPFailed ;
					error.message = exception.Message ;
					error.printout = "StackFrames: " + exception.StackTrace ;

					FinishWithError() ;
				}
			,operationStatus)
			);

			operationSequence.Start();
		}

		protected override void Release()
		{
			base.Release() ;
		}

		private void TerminateOperation()
		{
            NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.DCPUpdate);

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
			// Modal mode is left even when the operation was terminated, which balances the
			// EnterModalMode call made in Start.
			LeaveModalMode() ;

			if(actionState == ActionState.Terminated) {
				return ;
			}

			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.SUCCEEDED) ;

			// Env.netflow clears this operation and may start the next queued one before Finish
			// and OnSucceed run.
			Env.netflow.HandleOperationSucceed(this) ;
			
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.DCPUpdate);
			Finish() ;
			
			LangUtils.InvokeEvent(OnSucceed) ;
		}

		private void FinishWithError()
		{
			LeaveModalMode() ;

			if(actionState == ActionState.Terminated) {
				return ;
			}

			// Stops both sequences and records the analytics finish event.
			TerminateOperation() ;

			status.Reset(Operation.Status.EXECUTING) ;
			status.Reset(Operation.Status.SOLVING_PROBLEM) ;
			status.Set(Operation.Status.FAILED) ;

			// Forces Env.netflow to choose Restart for timeouts and non-retriable server errors.
			error.canBeRetried = false ;

			Env.netflow.HandleOperationException(this, error) ;
			Finish() ;
		}
	}
}
