using System;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_findWGOpponent : Cmd
	{
		public Action OnResponse;

		public Cmd_findWGOpponent()
		{
			BuildRequest(new Request { parameters = new Request.Parameters() });
		}

		protected override CmdFlow GetFlow()
		{
			return CmdFlow.Directive;
		}

		protected override object BuildResponse(string response)
		{
			return response;
		}

		protected override void HandleResponse()
		{
			if (OnResponse != null) OnResponse();
		}

		protected override void HandleDefaultResponse()
		{
			if (OnResponse != null) OnResponse();
		}

		public class Request : CmdRequest
		{
			public Parameters parameters = null;
			public string command = "findWGOpponent";

			public class Parameters : Cmd.Parameters { }
		}
	}
}
