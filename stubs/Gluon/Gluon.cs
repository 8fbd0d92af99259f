// Stand-in for zenmetor.Gluon.Gluon (vendor's Gluon server SDK): no edge server is reachable here, so sign-in answers not signed in and every call fails at once; it never invents data.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace zenmetor.Gluon
{
	public class Gluon
	{
		public LoginType loginType = LoginType.NONE;
		public ErrorType loginError = ErrorType.NO_ERROR;
		public string loginErrorDescription;
		public FacebookWrapper facebookWrapper = new NoFacebook();
		public string gameId;
		public string udid;
		public string session;
		public PlayerInfo playerInfo = new PlayerInfo(string.Empty, string.Empty);

		string edgeUri;
		Action<string, LogLevel, int> logCallback;
		readonly List<Action<MailMessageNotification>> mailCallbacks = new List<Action<MailMessageNotification>>();

		public static Gluon Instance
		{
			get { return GluonImpl.Instance; }
		}

		public void InitGluon(string gameId, FacebookWrapper facebook, Action<string, LogLevel, int> onLog, Action<DisconnectReason, string> onDisconnect, Action<Exception, List<StackFrame>> onException, string edgeDistributorUri)
		{
			this.gameId = gameId;
			if (facebook != null)
			{
				facebookWrapper = facebook;
			}
			logCallback = onLog;
			edgeUri = edgeDistributorUri;
		}

		public LoginState Login(Action<bool> onLoggedIn)
		{
			loginError = ErrorType.EMPTY_EDGELB_RESPONSE;
			loginErrorDescription = "No edge server reachable at " + edgeUri;
			Logger.Write(LogLevel.LOG_LEVEL_WARN, loginErrorDescription);
			if (logCallback != null)
			{
				logCallback(loginErrorDescription, LogLevel.LOG_LEVEL_ERROR, 0);
			}
			if (onLoggedIn != null)
			{
				onLoggedIn(false);
			}
			return LoginState.LOGIN_IN_PROGRESS;
		}

		public void Think()
		{
		}

		public void Disconnect()
		{
		}

		public CustomGameServerMessageMessage CustomGameServerMessage(string body, string cgsId, Action<CustomGameServerMessageMessage> onResponse, float timeout)
		{
			CustomGameServerMessageMessage msg = new CustomGameServerMessageMessage(onResponse);
			msg.Resend();
			return msg;
		}

		public void GetLeaderboardEntriesByRankRange(string leaderboardId, long from, long to, EntityType entityType, Action<GetLeaderboardEntriesByRankRangeMessage> onResponse, float timeout)
		{
			Message.Fail(new GetLeaderboardEntriesByRankRangeMessage(), onResponse);
		}

		public void GetLeaderboardEntries(string leaderboardId, List<string> ownerIds, EntityType entityType, Action<GetLeaderboardEntriesMessage> onResponse, float timeout)
		{
			Message.Fail(new GetLeaderboardEntriesMessage(), onResponse);
		}

		public void SetLeaderboardEntry(LeaderboardEntry entry, Action<SetLeaderboardEntryMessage> onResponse, float? timeout)
		{
			Message.Fail(new SetLeaderboardEntryMessage(), onResponse);
		}

		public void DeleteAllAttributes(string playerId, Action<DeleteAllAttributesMessage> onResponse)
		{
			Message.Fail(new DeleteAllAttributesMessage(), onResponse);
		}

		public void GetInboxStatus(Action<GetInboxStatusMessage> onResponse, float timeout)
		{
			Message.Fail(new GetInboxStatusMessage(), onResponse);
		}

		public void GetMail(int page, int count, bool unreadOnly, List<string> tags, Action<GetMailMessage> onResponse, float timeout)
		{
			Message.Fail(new GetMailMessage(), onResponse);
		}

		public void DeleteMail(string id, Action<DeleteMailMessage> onResponse)
		{
			Message.Fail(new DeleteMailMessage(), onResponse);
		}

		public void MarkMailAsRead(string id, Action<MarkMailAsReadMessage> onResponse, float timeout = 0f)
		{
			Message.Fail(new MarkMailAsReadMessage(), onResponse);
		}

		public void AddMailMessageCallback(Action<MailMessageNotification> callback)
		{
			mailCallbacks.Add(callback);
		}

		public void RemoveMailMessageCallback(Action<MailMessageNotification> callback)
		{
			mailCallbacks.Remove(callback);
		}
	}
}
