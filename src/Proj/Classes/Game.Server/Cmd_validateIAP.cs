/*
 * Submits an in-app purchase ticket and product id to the server for validation and ties the
 * outcome back to the store purchase kept under associatedProductId. On success, and on error
 * types meaning the receipt is already consumed or is invalid, it calls
 * Env.iaps.FinalizeServerValidationForProduct and records that in transactionFinalized; those
 * error cases also set transactionRejected. The decoded Response, with shouldFinalize and payload,
 * goes to OnResponse.
 */
using System;
using Zenmetor.JSON;
using zenmetor.Gluon;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class Cmd_validateIAP : Cmd
    {
        public Action<Response> OnResponse;

        /// <summary>
        /// Set once finalization has been requested. It keeps success and error handling from
        /// finalizing the same product twice on this instance.
        /// </summary>
        public bool transactionFinalized;

        public string associatedProductId;
        /// <summary>
        /// True when the server refused the receipt as consumed or invalid; any other error leaves
        /// it false.
        /// </summary>
        public bool transactionRejected;

        /// <summary>
        /// productId is stored apart from args, which also carry a productId field. Only this
        /// stored copy is used when finalizing.
        /// </summary>
        public Cmd_validateIAP(Request.Parameters args, string productId)
        {
            associatedProductId = productId;
            BuildRequest(new Request { parameters = args });
        }

        protected override CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        public override string GetStatusMessage()
        {
            return Strings.GetParticularString("Message when game requesting server to validate IAP purchase", "LID_YOUR_PURCHASE_IS_BEING_PROCESSED");
        }

        protected override void HandleSucceed(CustomGameServerMessageResponse response)
        {
            base.HandleSucceed(response);
            // If Env.iaps is null, finalization is skipped and the flag stays false, so a later
            // success or error call on this instance can still finalize.
            if (!transactionFinalized && Env.iaps != null)
            {
                Env.iaps.FinalizeServerValidationForProduct(associatedProductId);
                transactionFinalized = true;
            }
        }

        protected override void HandleError(CustomGameServerMessageResponse response)
        {
            base.HandleError(response);
            switch (response.errorType)
            {
                case ErrorType.ALREADY_CONSUMED:
                case ErrorType.IAP_ALREADY_CONSUMED:
                    transactionRejected = true;
                    if (!transactionFinalized && Env.iaps != null)
                    {
                        Env.iaps.FinalizeServerValidationForProduct(associatedProductId);
                        transactionFinalized = true;
                    }
                    break;

                case ErrorType.RECEIPT_NOT_FOUND:
                case ErrorType.BAD_PLAYER_ID:
                case ErrorType.UNKNOWN_PRODUCT:
                case ErrorType.NOT_VALID:
                case ErrorType.DECODE_FAILED:
                case ErrorType.BAD_BID:
                case ErrorType.RETRIEVED_BID_MISMATCH:
                case ErrorType.VERIFY_EXCEPTION:
                case ErrorType.RETRIEVED_PLAYER_MISMATCH:
                    transactionRejected = true;
                    if (!transactionFinalized && Env.iaps != null)
                    {
                        Env.iaps.FinalizeServerValidationForProduct(associatedProductId);
                        transactionFinalized = true;
                    }
                    break;

                // Any other error type leaves both flags unchanged and the store purchase
                // unfinalized.
                default:
                    break;
            }
        }

        protected override object BuildResponse(string response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        protected override void HandleResponse()
        {
            if (OnResponse != null) OnResponse((Response)this.response);
        }

        protected override void HandleDefaultResponse()
        {
            // The default Response carries shouldFinalize false and a null payload.
            if (OnResponse != null) OnResponse(new Response());
        }

        public class Request : CmdRequest
        {
            public Parameters parameters = null;
            public string command = "IAPValidate";

            public class Parameters : Cmd.Parameters
            {
                public string ticket;
                public string productId;
            }
        }

        public class Response
        {
            public bool shouldFinalize;
            public string payload;
        }
    }
}
