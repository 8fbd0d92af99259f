using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_collectSupply : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_collectSupply(Request.Parameters args)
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
			public string command = "collectSupply";

			public class Parameters : Cmd.Parameters { }
		}

		public class Response
		{
			public int supplyResultValue;
			public int vaultResultValue;
			public DateTime lastTimeOfCollectSupply;
		}
	}
}
