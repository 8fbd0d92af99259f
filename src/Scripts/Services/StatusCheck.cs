/*
 * Fetches the environment configuration from the configs URL and applies it: maintenance state, a
 * PvP throttle flag, per-operation timeouts, the watchdog retry count and analytics state. Start
 * arms a sequence that waits one frame, enters modal mode, starts the fetch and, after the
 * StatusCheck timeout, completes the operation as succeeded. Only maintenance and an obsolete or
 * deprecated client end in an error; a timeout, an exception and the remaining callback all count
 * as success. A Start while a check is already in progress reports success at once without
 * fetching.
 */
using UnityEngine;
using System;
using zenmetor.Commerce.Tasks;
using Zenmetor.ContractKiller3.Game.Server;

namespace Services
{
	public class StatusCheck : Operation
	{
		private OperationError error;
		
		// gameActions
		private GameAction operationSequence;
		private GameAction timeoutSequence;

		public StatusCheck ()
		{
		}

		public override string GetPrintout()
		{
			return base.GetPrintout();
		}
		
		// IMPLEMENT: Cancellable:
		
		public override void Start()
		{
			// The analytics event doubles as the in-progress flag. FinishWithSkip does not end
			// that event, which leaves it to the check that is already running.
			if (NetworkAnalytics.Event.InProgress(NetworkAnalytics.Event.Type.StatusCheck))
			{
				FinishWithSkip();
				return;
			}
			NetworkAnalytics.Event.Started(NetworkAnalytics.Event.Type.StatusCheck);

			base.Start();
			Reset();
			status.Set(Status.EXECUTING);
			
			// start timers:
			timeoutSequence = new ActionSequence
			(
				new ActionWait1Frame(),
				new ActionCall ( delegate () { 
					                           EnterModalMode (string.Empty);  
											   AttemptOperation(); } ),
				new ActionDelayRealtimeSec( Env.netflow.GetOperationTimeout(OperationCode.StatusCheck) ),
				new ActionCall ( delegate () {  
					if (actionState == ActionState.Started) 
					{
						// The fail code is recorded, but FinishWithSucceed reports success, so a
						// slow check never becomes an error.
						error.failCode = OperationFailCode.OperationTimeout;
						FinishWithSucceed();
					}
				} )
			);
			
			timeoutSequence.Start();
		}

		private void Reset()
		{
			error = new OperationError{oppCode = OperationCode.StatusCheck};
		}
		
		// IMPLEMENT: Retriabble: 
		public override void Retry()
		{
			base.Retry();
			Start();
		}

		private void AttemptOperation()
		{
			operationSequence = new ActionSequence
				(
				new DCPGetEnvironment(Zenmetor.ContractKiller3.EndPointData.GetConfigsUrl(Env.props),
				                      false,
				                      result =>
	                            {
	                                // Maintenance fails the check only when it is on and this
	                                // client cannot avoid it; the server's message is passed
	                                // through the localization lookup.
	                                if (result.maintenanceState.status == DCPGetEnvironment.Result.MaintenanceState.Status.ON &&
	                                	!DCPGetEnvironment.CanAvoidMaintenance())
	                                {
	                                    error.failCode = OperationFailCode.ServerMaintenance;
	                                    error.message = Zenmetor.Localization.Strings.GetParticularString("System message", result.maintenanceState.message);
	                                    FinishWithError();
	                                    return;
	                                }

									// The client is locked out of PvP when its A/B random id is
									// below the blocking value; e.g. a value of 30 locks id 12 but
									// not id 45. Clients that can avoid maintenance are never
									// locked.
									int randomId = (int)Zenmetor.ABTesting.ABTesting.parameters["__RandomId"];
									int blockingValue = GetPVPThrottleBlockingPercentage(result);
									Env.pvpLockedByThrottle = randomId < blockingValue;

	                                if (DCPGetEnvironment.CanAvoidMaintenance())
	                                {
	                                	Env.pvpLockedByThrottle = false;
	                                }

	                                // Server-supplied timeouts override the per-operation timeouts
	                                // that ServerRequest and this check read at their next Start.
	                                if (result.environmentState.timeouts != null)
	                                {
	                                    foreach (var kvp in result.environmentState.timeouts)
	                                    {
	                                        Env.netflow.SetOperationTimeout(kvp.Key, kvp.Value);
	                                    }
	                                }

	                                // Zero is taken as no value supplied, so the current retry
	                                // count is kept.
	                                if (result.environmentState.maxRetryCount != 0)
	                                {
	                                    Env.networkWatchdog.SetMaxRetryCount(result.environmentState.maxRetryCount);
	                                }

									if(Env.gameAnalytics != null)
									{
										Env.gameAnalytics.UpdateAnalyticState(result);
									}

	                                FinishWithSucceed();
	                            },

				                      //Obsolete Client
				                      delegate()
				{
					error.failCode = OperationFailCode.DCPClientObsolete;                            
					FinishWithError();
				},

				                      //Deprecated Client
				                      delegate()
				{
					error.failCode = OperationFailCode.DCPClientDeprecated;
					FinishWithError();
				},

				                      delegate()
				{
											//continue normally
											FinishWithSucceed();
				},

				                      delegate(Exception exception)
				{
											//continue normally
											FinishWithSucceed();
				},
				operationStatus)
				);

			operationSequence.Start();
		}

		/// <summary>
		/// A missing or unparseable value gives 0, which locks no client whose id is non-negative.
		/// </summary>
		private static int GetPVPThrottleBlockingPercentage(DCPGetEnvironment.Result result){
			int blockingValue = 0;
			if(result.maintenanceState.pvp_throttle_blocking_percentage != null)
			{
				try{
					blockingValue = int.Parse(result.maintenanceState.pvp_throttle_blocking_percentage);
				}catch(Exception){
				}
			}
			return blockingValue;
		}
	
		protected override void Release()
		{
			base.Release();
		}
		
		// private methods:
		
		private void TerminateOperation()
		{
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.StatusCheck);

			if (operationSequence != null)
			{
				operationSequence.Terminate();
			}
			
			if (timeoutSequence != null)
			{
				timeoutSequence.Terminate();
			}
		}

		// IMPLEMENT : IOperation
		
		public override void Terminate()
		{
			base.Terminate();
			TerminateOperation();
		}

		/// <summary>
		/// Same as success, except the analytics event is left running for the check already in
		/// progress.
		/// </summary>
		private void FinishWithSkip()
		{
			LeaveModalMode();

			if (actionState == ActionState.Terminated)
				return;

			status.Reset(Status.EXECUTING); 
			status.Reset(Status.SOLVING_PROBLEM); 
			status.Set(Status.SUCCEEDED);
			
			Env.netflow.HandleOperationSucceed(this);
			
			Finish(); // terminate
			
			LangUtils.InvokeEvent(this.OnSucceed);
		}
		
		private void FinishWithSucceed()
		{
			LeaveModalMode();

			if (actionState == ActionState.Terminated)
				return;

			status.Reset(Status.EXECUTING); 
			status.Reset(Status.SOLVING_PROBLEM); 
			status.Set(Status.SUCCEEDED);
			
			Env.netflow.HandleOperationSucceed(this);
			
			NetworkAnalytics.Event.Finished(NetworkAnalytics.Event.Type.StatusCheck);
			Finish(); // terminate
			
			LangUtils.InvokeEvent(this.OnSucceed);
		}
		
		private void FinishWithError()
		{
			LeaveModalMode();

			if (actionState == ActionState.Terminated)
				return;

			// The error path ends the analytics event and stops both sequences through
			// TerminateOperation before reporting the failure.
			TerminateOperation();

			status.Reset(Status.EXECUTING); 
			status.Reset(Status.SOLVING_PROBLEM); 
			status.Set(Status.FAILED);

			Env.netflow.HandleOperationException(this, error);

			Finish (); // terminate
		}
	}
}
