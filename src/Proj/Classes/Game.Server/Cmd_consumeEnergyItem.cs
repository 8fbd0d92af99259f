using System;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_consumeEnergyItem : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_consumeEnergyItem(Request.Parameters args)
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
			public string command = "consumeEnergyItem";

			public class Parameters : Cmd.Parameters
			{
				public CountableItem.Type type;
			}
		}

		public class Response { }
	}
}
