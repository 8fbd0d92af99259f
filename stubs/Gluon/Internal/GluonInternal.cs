// Stand-in for zenmetor.Gluon.Internal.GluonInternal (vendor's Gluon server SDK): Facebook sign-in and registration, which fail here (no server).
using System;

namespace zenmetor.Gluon.Internal
{
	public static class GluonInternal
	{
		public static void AuthenticateFacebookPlayer(string udid, string facebookAuth, string facebookId, string password, string gameId, Action<AuthenticateFacebookPlayerMessage> onResponse)
		{
			AuthenticateFacebookPlayerMessage msg = new AuthenticateFacebookPlayerMessage();
			msg.response = FacebookPlayerResponse.NotConnected();
			Message.Fail(msg, onResponse);
		}

		public static void RegisterFacebookPlayer(string udid, string facebookAuth, string facebookId, string password, string gameId, Action<RegisterFacebookPlayerMessage> onResponse)
		{
			RegisterFacebookPlayerMessage msg = new RegisterFacebookPlayerMessage();
			msg.response = FacebookPlayerResponse.NotConnected();
			Message.Fail(msg, onResponse);
		}
	}
}
