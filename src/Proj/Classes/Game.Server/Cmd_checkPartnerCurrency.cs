using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_checkPartnerCurrency : Cmd, IUniqueCommand
	{
		public Action<Response> OnResponse;

		public object UniquenessDomain { get; set; }
		public bool IsTimeCritical { get; set; }

		public Cmd_checkPartnerCurrency(Request.Parameters args)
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
			public string command = "checkPartnerCurrency";

			public class Parameters : Cmd.Parameters { }
		}

		public class Response
		{
			public DateTime serverTime;
		}
	}
}
