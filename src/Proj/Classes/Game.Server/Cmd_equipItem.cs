using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_equipItem : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_equipItem(Request.Parameters args)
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
			if (OnResponse != null) OnResponse(new Response { result = "OK" });
		}

		public class Request : CmdRequest
		{
			public Parameters parameters = null;
			public string command = "equipItem";

			public class Parameters : Cmd.Parameters
			{
				public string itemId;
			}
		}

		public class Response
		{
			public string result;
		}
	}
}
