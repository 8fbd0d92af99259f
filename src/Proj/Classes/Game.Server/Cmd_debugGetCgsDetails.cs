using System;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_debugGetCgsDetails : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_debugGetCgsDetails()
		{
			BuildRequest(new Request { parameters = new Request.Parameters() });
		}

		protected override CmdFlow GetFlow()
		{
			return CmdFlow.Question;
		}

		protected override bool IsPlayStateSynchronizationRequired()
		{
			return false;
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
			public string command = "debugGetCgsDetails";

			public class Parameters : Cmd.Parameters { }
		}

		public class Response
		{
			public string busLink;
			public string abTestingResponse;
		}
	}
}
