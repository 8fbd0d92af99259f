using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_findOpponent : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_findOpponent(Request.Parameters args)
		{
			BuildRequest(new Request { parameters = args });
		}

		protected override CmdFlow GetFlow()
		{
			return CmdFlow.Question;
		}

		protected override object BuildResponse(string response)
		{
			return JSONCodec.Decode<Response>(response);
		}

		protected override void HandleResponse()
		{
			if (OnResponse != null) OnResponse((Response)this.response);
		}

		public class Request : CmdRequest
		{
			public Parameters parameters = null;
			public string command = "findOpponent";

			public class Parameters : Cmd.Parameters
			{
				public string opponentID;
				public bool withConversion;
			}
		}

		public class Response
		{
			public OpponentStats opponentStats;
			public DuelData duelData;
			public bool locked;
		}
	}
}
