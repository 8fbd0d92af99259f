using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_finishMission : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_finishMission(Request.Parameters args)
		{
			BuildRequest(new Request { parameters = args });
		}

		protected override CmdFlow GetFlow()
		{
			return CmdFlow.Exchange;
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
			public string command = "finishMission";

			public class Parameters : Cmd.Parameters
			{
				public MissionResult result;
				public bool isOfferVideoAvailaible;
			}
		}

		public class Response
		{
			public bool win;
			public DateTime serverTime;
		}
	}
}
