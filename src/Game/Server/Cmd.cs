/*
 * Base for every server command sent as a Gluon CGS message. A subclass builds its request in its
 * constructor through BuildRequest, Send hands the JSON to Env.gluon, and Update must then be
 * called repeatedly until the message completes. On success the payload goes through BuildResponse
 * and then HandleSucceed and HandleResponse run; on failure HandleError runs. With
 * Env.props.SauronsEye on, completion first sends a Cmd_load, compares the result with the
 * snapshot taken in BuildRequest, then sends Cmd_debugGetCgsDetails before finishing.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Zenmetor.ContractKiller3.Game.Server
{
    using Zenmetor.JSON;
    using Zenmetor.ContractKiller3.Model;
    using Gluon = zenmetor.Gluon;
    
    public abstract class Cmd
    {
        /// <summary>
        /// Base for each command's parameters; the constructor stamps Env.version, so every derived
        /// parameter object carries it without setting it.
        /// </summary>
        public class Parameters
        {
            public string version;

            public Parameters()
            {
                version = Env.version;
            }
        }

        /// <summary>
        /// Shared by all command instances; post-increment gives the first request id 0, the next
        /// 1, and so on.
        /// </summary>
        static int globalMsgIndex = 0;

        protected CmdRequest request;
        protected object response;

        /// <summary>
        /// Raw payload string kept for the delayed success path in AcquireCgsDetails and for
        /// GetPrintout.
        /// </summary>
        protected string responseJSONed;

        public CmdState state;

        public DateTime queuedTime;
        public DateTime succeededTime;

		/// <summary>
		/// Null until Send; ReSend and ForceSucceed use it without a null check, so they need a
		/// prior Send.
		/// </summary>
		public zenmetor.Gluon.CustomGameServerMessageMessage gluonCGSMessage;

        abstract protected CmdFlow GetFlow();

        public CmdFlow flow { get { return GetFlow(); } }


        abstract protected object BuildResponse(string response);

        /// <summary>
        /// Override to false to skip the SauronsEye comparison after a successful response;
        /// failures still trigger it.
        /// </summary>
        protected virtual bool IsPlayStateSynchronizationRequired()
        {
            return true;
        }

        /// <summary>
        /// The snapshot is taken when the command is built, and only with SauronsEye on and a play
        /// state loaded; without it a success skips the comparison.
        /// </summary>
        protected void BuildRequest(CmdRequest request)
        {
            this.request = request;
            this.request.id = globalMsgIndex++;

            if (Env.props.SauronsEye && Env.flags.Has(EnvFlags.PlayStateLoaded))
            {
                clientStateSnapshot = Env.play.CloneState();
            }
		}

        virtual protected float TimeOut()
        {
            return 0f;
        }

        /// <summary>
        /// requestSendingTime is recorded only when server time is valid; Update later passes it to
        /// SetLastRequestTime once and clears it.
        /// </summary>
        public void Send()
        {
            state = CmdState.SentAndWaitingForResponse;
            gluonCGSMessage = Env.gluon.SendCGSMessage(GetRequestJSONed(), TimeOut());
            requestSendingTime = null;
            if (Env.serverTime.HasValidServerTime)
            {
                requestSendingTime = Env.serverTime.UtcNow;
            }
        }

        /// <summary>
        /// Resends the existing message without re-encoding the request, so request.id is not
        /// renumbered.
        /// </summary>
        public void ReSend()
        {
            state = CmdState.SentAndWaitingForResponse;
            gluonCGSMessage.Resend();
            requestSendingTime = null;
            if (Env.serverTime.HasValidServerTime)
            {
                requestSendingTime = Env.serverTime.UtcNow;
            }
        }

        virtual protected void HandleResponse()
        {

        }

        virtual protected void HandleError(Gluon.CustomGameServerMessageResponse response)
        {

        }

        virtual protected void HandleSucceed(Gluon.CustomGameServerMessageResponse response)
        {

        }

        virtual protected void HandleDefaultResponse()
        {
            throw new Exception("Should only be handled by CmdFlow.Directive commands");
        }

        public CmdRequest GetRequest()
        {
            return request;
        }

        public CmdRequest GetRequest<T>() where T : CmdRequest
        {
            return (T)request;
        }

        public string GetRequestJSONed()
        {
            return JSONCodec.Encode(request);
        }

        public object GetResponse()
        {
            return response;
        }

        Cmd_load cmdSync;
        GameState clientStateSnapshot;
        Cmd_debugGetCgsDetails cmdCgsDetails;
        bool failedSauronsCheck;

        DateTime? requestSendingTime;

        /// <summary>
        /// It also drives the two follow-up commands while they wait, since they are polled only
        /// from here.
        /// </summary>
        public void Update()
        {
            if (Env.props.SauronsEye)
            {
                if (cmdSync != null && cmdSync.state == CmdState.SentAndWaitingForResponse)
                {
                    cmdSync.Update();
                }

                if (cmdCgsDetails != null && cmdCgsDetails.state == CmdState.SentAndWaitingForResponse)
                {
                    cmdCgsDetails.Update();
                }
            }

            if (gluonCGSMessage != null && gluonCGSMessage.complete)
            {
                // Once either follow-up command exists this block never runs again, so a completed
                // message starts the check at most once per command.
                if (cmdSync == null && cmdCgsDetails == null)
                {
                    // since gluonCGSMessage.response.payload seems to be non-deterministic (doesn't 100% reset memory between reads)
                    // we cache the argument here to allow delayed evaluation via other methods
                    responseJSONed = (string)gluonCGSMessage.response.payload;
                    // The raw payload stands in response until BuildResponse replaces it on
                    // success, so GetPrintout prints failed responses too.
                    response = gluonCGSMessage.response.payload;

                    if (gluonCGSMessage.succeeded)
                    {
                        // Returning here leaves state at SentAndWaitingForResponse; the callbacks
                        // in CheckPlayStatesSync and AcquireCgsDetails finish the command.
                        if (Env.props.SauronsEye && IsPlayStateSynchronizationRequired() && clientStateSnapshot != null)
                        {
                            CheckPlayStatesSync();
                            return;
                        }

                        state = CmdState.ReceivedResponse;
                        succeededTime = Env.serverTime.UtcNow;
                        response = BuildResponse((string)gluonCGSMessage.response.payload);

						HandleSucceed(gluonCGSMessage.response);
						HandleResponse();

                        if (Env.flags.Has(EnvFlags.PlayStateLoaded))
                        {
                            if (requestSendingTime != null)
                            {
                                Env.play.rules.SetLastRequestTime(requestSendingTime.Value);
                                requestSendingTime = null;
                            }
                        }
						return;
					}
                    else
                    {
                        // Sauron's eye
                        if (Env.props.SauronsEye && gluonCGSMessage.response.description.Contains("CGS_FAILURE: ") && !gluonCGSMessage.response.description.Contains("Opponent not found"))
                        {
                            // Any CGS_FAILURE other than opponent-not-found also goes to the
                            // comparison, and the final outcome then depends only on whether the
                            // states match.
                            CheckPlayStatesSync();
                            return;
                        }

                        state = CmdState.Failed;

						HandleError(gluonCGSMessage.response);
						return;
					}
                }
            }
        }

        /// <summary>
        /// Sends the debug details command, stores its bus link and unescaped abTestingResponse in
        /// Env.ids, then finishes the original command as an error if the check failed or as a
        /// success built from responseJSONed.
        /// </summary>
        void AcquireCgsDetails()
        {
            cmdCgsDetails = new Cmd_debugGetCgsDetails();
            cmdCgsDetails.OnResponse = responseData =>
            {
                Env.ids.busLink = responseData.busLink;
                Env.ids.abTestingResolution = Regex.Unescape(responseData.abTestingResponse);

                Debug.LogWarning(String.Format("Bus link is: '{0}'", responseData.busLink));
                if (failedSauronsCheck)
                {
                    HandleError(gluonCGSMessage.response);
                }
                else
                {
                    state = CmdState.ReceivedResponse;
                    succeededTime = Env.serverTime.UtcNow;
                    response = BuildResponse(responseJSONed);

                    HandleSucceed(gluonCGSMessage.response);
                    HandleResponse();

                    if (Env.flags.Has(EnvFlags.PlayStateLoaded))
                    {
                        if (requestSendingTime != null)
                        {
                            Env.play.rules.SetLastRequestTime(requestSendingTime.Value);
                            requestSendingTime = null;
                        }
                    }
                }
            };
            cmdCgsDetails.Send();
        }

        /// <summary>
        /// Fetches the server state with Cmd_load and compares it with the snapshot; a mismatch
        /// marks the command Failed and rewrites the response as a RESOLVE_CONFLICT_ERROR before
        /// the details request runs.
        /// </summary>
        void CheckPlayStatesSync()
        {
            var parameters = new Cmd_load.Request.Parameters();
            cmdSync = new Cmd_load(parameters);
            cmdSync.OnResponse = loadResponse =>
            {
                var loadedGameState = loadResponse.data;
                failedSauronsCheck = !StateComparator.CompareStates(clientStateSnapshot, loadedGameState);

                if (failedSauronsCheck)
                {
                    state = CmdState.Failed;

                    gluonCGSMessage.response.description = "CGS_FAILURE: PlayState unsynced";
                    gluonCGSMessage.response.errorType = zenmetor.Gluon.ErrorType.RESOLVE_CONFLICT_ERROR;
                }

                // Called whether or not the states match; AcquireCgsDetails decides the final
                // outcome.
                AcquireCgsDetails();
            };

            cmdSync.Send();
        }

        public string GetPrintout()
        {
            string message = "CGS REQUEST: " + GetRequestJSONed();
            if (response != null)
            {
                message += " | CGS RESPONSE: " + responseJSONed;
            }

            return message;
        }

        public void Terminate()
        {
            if (gluonCGSMessage != null)
            {
                gluonCGSMessage.Cancel();
            }
        }

        /// <summary>
        /// Directive commands only; cancels the pending message and completes through
        /// HandleDefaultResponse without any server payload, so BuildResponse and HandleResponse
        /// are skipped.
        /// </summary>
        public void ForceSucceed()
        {
            if (flow != CmdFlow.Directive)
            {
                throw new Exception("Cannot be used for non CmdFlow.Directive commands");
            }
            gluonCGSMessage.Cancel();
            state = CmdState.ReceivedResponse;
            succeededTime = Env.serverTime.UtcNow;
            HandleDefaultResponse();
        }

        public virtual string GetStatusMessage()
        {
            return null;
        }

        public string GetName()
        {
            // Example: Cmd_buyArmor gives "buyArmor".
            return GetType().Name.Replace("Cmd_", string.Empty);
        }
    }
}
