/*
 * Requests the start of a session with no parameters beyond the base ones. The JSON reply is
 * decoded into the player's game state, server time, build tag, last leaderboard sync time and
 * active leaderboards, and handed to OnResponse. It runs as a question flow, shows the localized
 * loading-profile status message and opts out of play-state synchronization.
 */
using Zenmetor.JSON;
using System.Collections.Generic;
using System;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class Cmd_startSession : Cmd
    {
        public Action<Response> OnResponse;

        public Cmd_startSession(Request.Parameters args)
        {
            BuildRequest(new Request { parameters = args });
        }

        protected override CmdFlow GetFlow()
        {
            return CmdFlow.Question;
        }

        public override string GetStatusMessage()
        {
            return Strings.GetParticularString("Message when game is loading player data from server", "LID_LOADING_PROFILE");
        }

        protected override bool IsPlayStateSynchronizationRequired()
        {
            return false;
        }

        protected override object BuildResponse(string response)
        {
            return JSONCodec.Decode<Response>(response);
        }

        /// <summary>
        /// Unlike the directive commands, this class defines no HandleDefaultResponse override.
        /// OnResponse here only ever receives a Response decoded from the server reply.
        /// </summary>
        protected override void HandleResponse()
        {
            if (OnResponse != null) OnResponse((Response)this.response);
        }

        public class Request : CmdRequest
        {
            public Parameters parameters = null;
            public string command = "startSession";

            public class Parameters : Cmd.Parameters { }
        }

        public class Response
        {
            public GameState data;

            public DateTime serverTime;

            public string buildTag;

            public DateTime lastLeaderboardSync;

            public List<LeaderboardInfo> activeLeaderboards;
        }
    }
}
