using System;
using System.Collections.Generic;
using Zenmetor.JSON;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public class Cmd_markMailMessagesAsRead : Cmd
	{
		public Action<Response> OnResponse;

		public Cmd_markMailMessagesAsRead(Request.Parameters args)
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

		public class MailIdsContainer
		{
			public List<string> ids;
		}

		public class Request : CmdRequest
		{
			public Parameters parameters = null;
			public string command = "markMailMessagesAsRead";

			public class Parameters : Cmd.Parameters
			{
				public MailIdsContainer idContainer;
			}
		}

		public class Response { }
	}
}
