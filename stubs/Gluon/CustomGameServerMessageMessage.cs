// Stand-in for zenmetor.Gluon.CustomGameServerMessageMessage (vendor's Gluon server SDK): a message to the game server; sending fails at once (not connected).
using System;

namespace zenmetor.Gluon
{
	public class CustomGameServerMessageMessage : Message
	{
		public CustomGameServerMessageResponse response;

		readonly Action<CustomGameServerMessageMessage> onResponse;

		internal CustomGameServerMessageMessage(Action<CustomGameServerMessageMessage> onResponse)
		{
			this.onResponse = onResponse;
		}

		public void Resend()
		{
			response = new CustomGameServerMessageResponse();
			response.errorType = ErrorType.NOT_CONNECTED;
			response.description = "Not connected: no game server is reachable";
			Fail(this, onResponse);
		}

		public void Cancel()
		{
		}
	}
}
