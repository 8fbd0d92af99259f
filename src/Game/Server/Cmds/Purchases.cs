/*
 * Purchase commands, one class per server command, all built the same way: a nested Request whose
 * command string names the action and whose Parameters add an item id, currency type and amount
 * and a conversion flag to the base version field; a Response decoded from the payload by
 * JSONCodec; and an optional OnResponse callback that HandleResponse invokes with it. Seven use
 * Directive flow and, when force-succeeded, report a local result of "OK"; the mystery box command
 * uses Question flow and returns dropped item ids.
 */
using System;
using System.Collections.Generic;
using Zenmetor.JSON;
using Zenmetor.Purchasing.GooglePlay;
using zenmetor.Gluon;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    /// <summary>
    /// Uses Question flow and keeps Cmd's throwing HandleDefaultResponse, so ForceSucceed rejects
    /// it; it finishes only when Update sees a completed server message.
    /// </summary>
    public class Cmd_buyAndOpenMysteryBox : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            /// <summary>
            /// An instance field initialised with each Request, so it is part of the request object
            /// passed to JSONCodec.Encode.
            /// </summary>
            public String command = "buyAndOpenMysteryBox";
        }

        public class Response
        {
            /// <summary>
            /// Item ids as decoded from the server payload by BuildResponse.
            /// </summary>
            public List<string> droppedItems;
        }
        
        /// <summary>
        /// Optional listener; with it null the decoded response is still stored in response and
        /// readable through GetResponse, but no callback runs.
        /// </summary>
        public Action<Response> OnResponse;

        /// <summary>
        /// Goes through BuildRequest, which numbers the request from the shared counter and may
        /// take the state snapshot, so one instance serves one request.
        /// </summary>
        public Cmd_buyAndOpenMysteryBox(Request.Parameters args)
        {
            BuildRequest(new Request
            {
                parameters = args,
            });
        }


        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Question;
        }

        /// <summary>
        /// The return value becomes response, which HandleResponse casts back to Response.
        /// </summary>
        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);

        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
       }
    }

    
    
    /// <summary>
    /// Directive command: the server path delivers the decoded result, while ForceSucceed can
    /// complete it locally with a result of "OK" and no server data.
    /// </summary>
    public class Cmd_buyArmor : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            /// <summary>
            /// Apart from buyCountable's extra flag, this string is the only request difference
            /// between the purchase commands.
            /// </summary>
            public String command = "buyArmor";
        }

        public class Response
        {
            /// <summary>
            /// Holds the server's result string, or "OK" when force-succeeded.
            /// </summary>
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyArmor(Request.Parameters args)
        {
            BuildRequest(new Request
                             {
                                 parameters = args,
                             });
        }

        /// <summary>
        /// Directive is what allows ForceSucceed; any other flow makes it throw before cancelling.
        /// </summary>
        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        /// <summary>
        /// Supplies the result ForceSucceed needs, since there is no payload to decode; without
        /// this override Cmd's version throws.
        /// </summary>
        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Mirrors Cmd_buyArmor in flow, parameters and callbacks; only the command string differs.
    /// </summary>
    public class Cmd_buyBaseUnitSet : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            public String command = "buyBaseUnitSet";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyBaseUnitSet(Request.Parameters args)
        {
            BuildRequest(new Request
                {
                    parameters = args,
                });
        }

        /// <summary>
        /// Directive, so ForceSucceed may finish it with result "OK".
        /// </summary>
        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        /// <summary>
        /// Callers see "OK" here whether or not the server ever answered.
        /// </summary>
        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Same structure as Cmd_buyBaseUnitSet, sending buyBaseUpgrade.
    /// </summary>
    public class Cmd_buyBaseUpgrade : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            public String command = "buyBaseUpgrade";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyBaseUpgrade(Request.Parameters args)
        {
            BuildRequest(new Request
                {
                    parameters = args,
                });
        }

        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        /// <summary>
        /// Runs after HandleSucceed in Update, once response already holds the decoded Response.
        /// </summary>
        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Directive purchase command whose parameters add doVIPCount to the shared set.
    /// </summary>
    public class Cmd_buyCountable : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
                /// <summary>
                /// False unless the caller sets it, as for any new bool field.
                /// </summary>
                public bool doVIPCount;
            }

            public Parameters parameters;

            public String command = "buyCountable";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyCountable(Request.Parameters args)
        {
            BuildRequest(new Request
            {
                parameters = args,
            });
        }


        /// <summary>
        /// Directive flow, as with every purchase command except the mystery box.
        /// </summary>
        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);

        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        /// <summary>
        /// Force-succeeded calls report "OK" like the other Directive purchases.
        /// </summary>
        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Directive command for buyItemPack, shaped like Cmd_buyArmor.
    /// </summary>
    public class Cmd_buyItemPack : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            public String command = "buyItemPack";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyItemPack(Request.Parameters args)
        {
            BuildRequest(new Request
                {
                    parameters = args,
                });
        }

        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        /// <summary>
        /// Does nothing when OnResponse is null; the cast relies on BuildResponse returning this
        /// class's Response.
        /// </summary>
        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Directive command sending buyWeapon with the shared purchase parameters.
    /// </summary>
    public class Cmd_buyWeapon : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            public String command = "buyWeapon";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyWeapon(Request.Parameters args)
        {
            BuildRequest(new Request
                {
                    parameters = args,
                });
        }

        /// <summary>
        /// Directive, so ForceSucceed applies.
        /// </summary>
        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        /// <summary>
        /// Gives the callback a local "OK" result when no payload exists.
        /// </summary>
        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

    /// <summary>
    /// Directive command sending buyWeaponUpgrade; identical in shape to Cmd_buyWeapon.
    /// </summary>
    public class Cmd_buyWeaponUpgrade : Cmd
    {
        public class Request : CmdRequest
        {
            public class Parameters : Cmd.Parameters
            {
                public String itemId;
                public CountableItem.Type currencyType;
                public int currencyAmount;
                public bool withConversion;
            }

            public Parameters parameters;

            public String command = "buyWeaponUpgrade";
        }

        public class Response
        {
            public String result;
        }

        public Action<Response> OnResponse;

        public Cmd_buyWeaponUpgrade(Request.Parameters args)
        {
            BuildRequest(new Request
                {
                    parameters = args,
                });
        }

        /// <summary>
        /// Directive like the other weapon purchase, so it can be force-succeeded.
        /// </summary>
        override protected CmdFlow GetFlow()
        {
            return CmdFlow.Directive;
        }

        override protected object BuildResponse(String response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        override protected void HandleResponse()
        {
            if (OnResponse != null)
            {
                OnResponse((Response)response);
            }
        }

        /// <summary>
        /// Reports "OK" after ForceSucceed, since there is nothing to decode.
        /// </summary>
        override protected void HandleDefaultResponse()
        {
            if (OnResponse != null)
            {
                OnResponse(new Response { result = "OK" });
            }
        }
    }

}
