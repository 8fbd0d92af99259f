using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_cheatFindOpponents : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_cheatFindOpponents(Request.Parameters args)
		{
			BuildRequest(new Request { parameters = args });
		}

		protected override CmdFlow GetFlow()
		{
			return CmdFlow.Directive;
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
			if (OnResponse != null) OnResponse(new Response());
		}

		public class Request : CmdRequest
		{
			public Parameters parameters = null;
			public string command = "cheatFindOpponents";

			public class Parameters : Cmd.Parameters { }
		}

		public class Response { }
	}
}
