/*
 * Drives one server command through sending, waiting and error handling, and reports the outcome
 * to Env.netflow either as a success or as an OperationError. Start arms a timeout sequence that
 * first calls AttemptSend and then fails the operation if it is still started once the operation
 * timeout has passed. AttemptSend builds a second sequence that waits for a connection, sends or
 * re-sends the command, waits for a response or a failure and then sorts the result. Many failures
 * loop back into AttemptSend, bounded by three attempt counters that Reset clears on every Start.
 * useResendOnStart is not cleared by Reset, so it carries over from one Start to the next.
 */
using System;

using UnityEngine;

using Zenmetor.ContractKiller3.Game.Server;

namespace Services
{
	public class ServerRequest : Operation
	{
		/// <summary>
		/// Cap on sends within one Start. totalSendAttempts is incremented before each send and the
		/// check is strictly greater than, so a failure after the sixth send ends the operation
		/// without retry.
		/// </summary>
		private const int MAX_TOTAL_SEND_ATTEMPTS = 5;
		/// <summary>
		/// Number of extra sends allowed after DUPLICATE_TRANSACTION_WAITING answers; each one
		/// waits for the RequestDuplicate delay first.
		/// </summary>
		private int MAX_DUP_WAITING_SEND_ATTEMPTS = 2;
		/// <summary>
		/// Number of extra sends allowed after TIMEOUT answers before the operation fails with
		/// GluonMessageError.
		/// </summary>
		private int MAX_TIMEOUT_SEND_ATTEMPTS = 2;

		private Cmd cgsCmd;

		private OperationError error;
		/// <summary>
		/// Error type of each failed response, in order. FinishWithError prefixes the printout with
		/// them joined by "-&gt;", e.g. "ErrChain: TIMEOUT-&gt;TIMEOUT | ...".
		/// </summary>
		private System.Collections.Generic.List<zenmetor.Gluon.ErrorType> issuesChain = new System.Collections.Generic.List<zenmetor.Gluon.ErrorType>();

		// counters of attempts to send request to server
		private int totalSendAttempts;
		private int timeoutSendAttempt;
		private int dupWaitingSendAttempts;

		/// <summary>
		/// The timeout sets this and any response clears it. Because Reset leaves it alone, a
		/// request that timed out has its message re-sent, not sent fresh, on the first attempt
		/// after Retry.
		/// </summary>
		private bool useResendOnStart;

		// gameActions
		private GameAction operationSequence;
		private GameAction timeoutSequence;

		// checks
		private bool authenticated;

		// constructor:

		public ServerRequest(Cmd cgsCmd)
		{
			this.cgsCmd = cgsCmd;
		}


		public override string GetPrintout()
		{
			return base.GetPrintout() + " | " + cgsCmd.GetPrintout();
		}

		public override string GetDebugInfo()
		{
			// Returns the type name without the "Cmd_" prefix, so Cmd_finishDuel yields
			// "finishDuel".
			return cgsCmd.GetType().Name.Replace("Cmd_", string.Empty);
		}

		// IMPLEMENT: Cancellable:

		public override void Start()
		{
			NetworkAnalytics.Event.Started(NetworkAnalytics.Event.Type.ServerRequest);

			base.Start();
			// Reset must run before the sequences are built, since their callbacks read the
			// counters and write into the fresh error object.
			Reset();
			status.Set(Status.EXECUTING);

			// start timers:
			timeoutSequence = new ActionSequence
			(
				new ActionCall ( delegate () 
				{
					string ms = cgsCmd.GetStatusMessage ();
					// A null status message is treated as empty, and modal mode is entered only
					// when the command supplies text.
					ms = (ms == null) ? string.Empty : ms;
					if (!string.IsNullOrEmpty(ms))
					{
						EnterModalMode( ms );
					}
					AttemptSend();
				} ),
				new ActionDelayRealtimeSec( Env.netflow.GetOperationTimeout (OperationCode.ServerRequest) ),
				new ActionCall ( delegate ()
				{
					// Acts only if nothing has finished or terminated the operation while the
					// real-time delay ran.
					if ( actionState == ActionState.Started )
					{
						useResendOnStart = true;

						// If authenticated is false, the connection trigger never passed in the
						// current attempt, so the timeout is blamed on connecting rather than on
						// the server.
						if (authenticated)
						{
							error.failCode = OperationFailCode.OperationTimeout;
							error.canBeRetried = true;
							FinishWithError();
						}
						else
						{
							error.failCode = OperationFailCode.AuthenticationTimeout;
							error.canBeRetried = true;
							FinishWithError();
						}
					}
				} )
			);

			timeoutSequence.Start();
		}

		private void Reset()
		{
			totalSendAttempts = 0;
			timeoutSendAttempt = 0;
			dupWaitingSendAttempts = 0;

			authenticated = false;
			issuesChain.Clear();

			error = new OperationError{oppCode = OperationCode.ServerRequest, canBeRetried = true};
		}

		// IMPLEMENT: Retriabble: 
		public override void Retry()
		{
			base.Retry();

			// Reconnects before starting over. Start clears the counters and the error chain but
			// keeps useResendOnStart.
			Env.gluon.ReConnect();
			Start();
		}

		private void AttemptSend()
		{
			AttemptSend(false);
		}

		private void AttemptSend(bool forceUsingSend)
		{
			// Only one attempt sequence runs at a time, so the previous one is stopped before its
			// replacement is built.
			if (operationSequence != null)
			{
				operationSequence.Terminate();
			}

			// Cleared for each attempt and set again only when the connection trigger passes.
			authenticated = false;

			operationSequence = new ActionSequence
			(
				new ActionTrigger ( delegate () { return Env.gluon.IsConnectionEstablished(); } ),
				new ActionCall	( delegate () 
									{ 
										authenticated = true;
										totalSendAttempts++;

										// Forced sends always use Send. The first attempt after a
										// timed-out Start re-sends the existing message, any
										// attempt without a message yet sends, and later attempts
										// re-send. Example: with useResendOnStart false, attempt 1
										// sends and attempt 2, after a TIMEOUT answer, re-sends.
										if (forceUsingSend)
										{
											cgsCmd.Send();
										}
										else if (totalSendAttempts == 1 && useResendOnStart && cgsCmd.gluonCGSMessage != null)
										{
											cgsCmd.ReSend();
										}
										else if ((totalSendAttempts == 1 && !useResendOnStart) || cgsCmd.gluonCGSMessage == null)
										{
											cgsCmd.Send();
										}
										else
										{
											cgsCmd.ReSend();
										}
									} ),
				new ActionTrigger ( delegate ()	{ // wait until server responses or timeout
															// Waits on the command state alone; the timer built
															// in Start is what bounds this wait.
															return (cgsCmd.state == CmdState.Failed || cgsCmd.state == CmdState.ReceivedResponse); 
												} 
									),
				new ActionConditional
				(
					delegate ()	{ 
									return cgsCmd.state == CmdState.ReceivedResponse;
								},
					new ActionCall( delegate ()	{
													useResendOnStart = false;
													FinishWithSucceed(); } 
									),
					new ActionSequence	(
											new ActionCall ( delegate ()
											{
												// Any response clears the re-send flag. Only a
												// Directive that runs out of duplicate-wait attempts
												// sets it again.
												useResendOnStart = false;
												
												var response = cgsCmd.gluonCGSMessage.response;
												error.gluonErrCode = cgsCmd.gluonCGSMessage.response.errorType;
												error.message = cgsCmd.gluonCGSMessage.response.description;

												issuesChain.Add(error.gluonErrCode);

											
												// Branch order matters. The attempt cap is checked
												// first, and the specific CGS_FAILURE texts come
												// before the generic "CGS_FAILURE: " prefix, which
												// would otherwise match them too.
												if (totalSendAttempts > MAX_TOTAL_SEND_ATTEMPTS)
												{
													error.canBeRetried = false;
													FinishWithError ();
												}
												else if (response.description.Contains("CGS_FAILURE: Invalid version"))
												{
													error.failCode = OperationFailCode.ServerChangedVersion;
													error.canBeRetried = true;
													useResendOnStart = false;
													FinishWithError();
												}
												else if (response.description.Contains("CGS_FAILURE: player is Banned"))
												{
													error.failCode = OperationFailCode.PlayerIsBanned;
													error.canBeRetried = false;
													useResendOnStart = false;
													FinishWithError();
												}
												else if (response.description.Contains("CGS_FAILURE: SERVER_UNDER_MAINTENANCE"))
												{ 
													error.failCode = OperationFailCode.ServerMaintenance;
													error.message = Zenmetor.Localization.Strings.GetParticularString("Message", "LID_SERVER_MAINTENANCE_FOR_SEVERAL_MINUTES");
													error.canBeRetried = false;
													useResendOnStart = false;
													FinishWithError();
												}
												else if(cgsCmd is Cmd_validateIAP 
													&& response.errorType == zenmetor.Gluon.ErrorType.IAP_ALREADY_CONSUMED)
												{
													FinishWithSucceed();
												}
												else if(cgsCmd is Cmd_validateIAP 
													&& (cgsCmd as Cmd_validateIAP).transactionRejected)
												{
													error.failCode = OperationFailCode.IAPPurchaseValidationReject;
													error.canBeRetried = true;
													useResendOnStart = false;
													FinishWithError();
												}
												else if (response.description.Contains("CGS_FAILURE: "))
												{
													error.failCode = OperationFailCode.ServerResponsedFail;
													error.canBeRetried = false;
													FinishWithError();
												}
												else if ( response.errorType == zenmetor.Gluon.ErrorType.DUPLICATE_TRANSACTION_SUCCESS )
												{
													// For DUPLICATE_TRANSACTION_SUCCESS, a Directive is
													// forced to success and a Question is sent again
													// with a forced Send. An Exchange fails without
													// retry, since the server's answer is lost, and any
													// other flow throws.
													switch(cgsCmd.flow)
													{
													case CmdFlow.Directive:
														cgsCmd.ForceSucceed();
														FinishWithSucceed();
														break;

													case CmdFlow.Question:
														AttemptSend(true);
														break;

													case CmdFlow.Exchange:
														error.failCode = OperationFailCode.ServerExchangeLost;
														
														if (cgsCmd is Cmd_finishDuel)
														{
															error.message = Zenmetor.Localization.Strings.GetParticularString("Dialog message for network error", "DUEL COMPLETED. NEED TO SYNCHRONIZE WITH SERVER");
														}
														else if (cgsCmd is Cmd_finishMission)
														{
															error.message = Zenmetor.Localization.Strings.GetParticularString("Dialog message for network error", "MISSION COMPLETED. NEED TO SYNCHRONIZE WITH SERVER");
														}
														
														// Only finishDuel and finishMission get a localized
														// message; every other command gets a fixed
														// unknown-answer text.
														error.localizedMessage = (cgsCmd is Cmd_finishDuel || cgsCmd is Cmd_finishMission);
														if (!error.localizedMessage)
														{
															error.message = "Actual CGS answer is unknown";
														}
														error.canBeRetried = false;
														FinishWithError();
														break;
														
													default:
														throw new Exception("Unhandled state");
													}

												}
												else if ( response.errorType == zenmetor.Gluon.ErrorType.DUPLICATE_TRANSACTION_FAILURE )
												{
													error.failCode = OperationFailCode.ServerResponsedFail;
													error.message = "Actual CGS answer is unknown";
													error.canBeRetried = true;
													useResendOnStart = false;
													FinishWithError();
												}
												else if ( response.errorType == zenmetor.Gluon.ErrorType.DUPLICATE_TRANSACTION_WAITING )
												{
													// Example: the first two waiting answers each
													// schedule a delayed resend (count 0, then 1). The
													// third finds count 2 and ends with an error chosen
													// by the command's flow.
													if (dupWaitingSendAttempts < MAX_DUP_WAITING_SEND_ATTEMPTS)
													{
														// The delayed resend replaces operationSequence, and
														// AttemptSend then terminates that delay sequence
														// before building the next attempt.
														operationSequence = new ActionSequence 
														(
															new ActionDelayRealtimeSec ( Env.netflow.GetOperationTimeout (OperationCode.RequestDuplicate) ),
															new ActionCall ( delegate () 
															{
																dupWaitingSendAttempts++;
																AttemptSend ();
															} )
														);

														operationSequence.Start();
													}
													else
													{
														switch(cgsCmd.flow)
														{
														case CmdFlow.Directive:
															error.failCode = OperationFailCode.ServerResponseTimeout;
															error.canBeRetried = true;
															// Only a Directive sets the re-send flag here, so a
															// later Retry re-sends the same message.
															useResendOnStart = true;
															break;
															
														case CmdFlow.Question:
															error.failCode = OperationFailCode.ServerResponseTimeout;
															error.canBeRetried = true;
															useResendOnStart = false;
															break;
															
														case CmdFlow.Exchange:
															error.failCode = OperationFailCode.ServerExchangeLost;
															error.canBeRetried = true;
															useResendOnStart = false;
															break;
															
														default:
															break;
														}

														FinishWithError();
													}
												}
												else if ( error.gluonErrCode == zenmetor.Gluon.ErrorType.TIMEOUT )
												{
													if ( timeoutSendAttempt < MAX_TIMEOUT_SEND_ATTEMPTS )
													{
														// Reconnects only when the link is down before
														// sending again.
														if ( ! Env.gluon.IsConnectionEstablished() )
														{
															Env.gluon.ReConnect();
														}
														
														timeoutSendAttempt++;
														AttemptSend();
													}
													else 
													{
														error.failCode = OperationFailCode.GluonMessageError;
														error.canBeRetried = false;
														FinishWithError();
													}
												}
												else
												{
													// Unrecognized errors are sent again with no counter
													// of their own; only the total cap at the top of
													// this handler stops the loop.
													error.failCode = OperationFailCode.GluonMessageError;
													error.gluonErrCode = cgsCmd.gluonCGSMessage.response.errorType;
													error.message = cgsCmd.gluonCGSMessage.response.description;
													AttemptSend();
												}
										} )
									)
				)
			);

			operationSequence.Start();
		}

		// IMPLEMENT : IOperation

		public override void Terminate()
		{
			base.Terminate();
			TerminateOperation();
		}

		protected override void Release()
		{
			base.Release();
		}

		public override void Close()
		{
			base.Close();
			// Closing takes the command out of the queue and reports the operation as succeeded.
			Env.cgs.RemoveFromQueue(cgsCmd);
			FinishWithSucceed();
		}

		// private methods:

		private void TerminateOperation()
		{
			cgsCmd.Terminate();

			NetworkAnalytics.Event.Finished(new NetworkAnalytics.EventData_ServerRequest(cgsCmd.GetName()));

			if (operationSequence != null)
			{
				operationSequence.Terminate();
			}

			if (timeoutSequence != null)
			{
				timeoutSequence.Terminate();
			}
		}

		private void FinishWithSucceed()
		{
			LeaveModalMode();

			status.Reset(Status.EXECUTING); 
			status.Reset(Status.SOLVING_PROBLEM); 
			status.Set(Status.SUCCEEDED);

			// Success is reported to netflow before Finish, and OnSucceed is raised last.
			Env.netflow.HandleOperationSucceed(this);

			NetworkAnalytics.Event.Finished(new NetworkAnalytics.EventData_ServerRequest(cgsCmd.GetName()));

			Finish(); // terminate

			LangUtils.InvokeEvent(this.OnSucceed);
		}
		
		private void FinishWithError()
		{
			LeaveModalMode();

			// If actionState is already Terminated, nothing is reported, so a late timeout or
			// response produces no second error.
			if (actionState == ActionState.Terminated)
				return;

			TerminateOperation();

			status.Reset(Status.EXECUTING); 
			status.Reset(Status.SOLVING_PROBLEM); 
			status.Set(Status.FAILED);

			error.source = cgsCmd.GetType().Name;
			// The command printout is prepended to whatever the error already holds, and the error
			// chain is then placed before both.
			error.printout = cgsCmd.GetPrintout() + error.printout;
			if ( issuesChain.Count > 0)
			{
				error.printout = "ErrChain: " + LangUtils.JoinToString<zenmetor.Gluon.ErrorType>(issuesChain, i => i.ToString(), "->") + " | " + error.printout;
			}

			// Every IAP validation failure other than an explicit reject is reported as
			// IAPPurchaseValidationFail, overriding the failCode chosen earlier.
			if(cgsCmd is Cmd_validateIAP && error.failCode != OperationFailCode.IAPPurchaseValidationReject)
			{
				error.failCode = OperationFailCode.IAPPurchaseValidationFail;
			}

			Env.netflow.HandleOperationException(this, error);

			Finish (); // terminate
		}

		// READ ONLY:
		public Cmd GetCGSRequest()
		{
			return cgsCmd;
		}
	}
}
