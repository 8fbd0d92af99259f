/*
 * Keeps a Gluon connection alive and exposes leaderboard and custom server message calls over it.
 * Initialize configures Gluon with this service's log, disconnect and exception handlers. Connect
 * clears the CONNECTION_ESTABLISHED flag, connects or disconnects the client, and starts
 * Authenticate, which waits one real-time second and then runs an Authentication action. Success
 * sets the flag; the other outcomes, disconnects and exceptions all lead back to Connect, directly
 * or through Restart, which first reinitializes Gluon. ZenmetorOnOffline replaces initialization,
 * authentication, Update and CGS messages with local stubs.
 */
using System;

using zenmetor.Gluon;

using UnityEngine;

using System.Collections.Generic;
using System.Text;
using Zenmetor.ContractKiller3;
using System.Diagnostics;
using Foundation.Tasks;
using Zenmetor.ContractKiller3.Model;
using Foundation;

namespace Services {
    public class ZenmetorOn : Service
    {
        [Flags]
        public enum State
        {
            /// <summary>
            /// The single flag read by IsConnectionEstablished. It is set only after a successful
            /// Authenticate and cleared on every Connect and on failed authentication.
            /// </summary>
            CONNECTION_ESTABLISHED = 0x1
        }
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger() { SetLoggerName("GlobalLogger.ZenmetorOn"); }
        }

        /// <summary>
        /// PlayerPrefs key written by RegisterIfNotYet after a successful authentication when no
        /// value is stored yet.
        /// </summary>
        public const string GLUON_REGISTER_KEY = "ZenmetorOn.Registered";

        private const float timeoutS = 5f;
        public FlagsWrapper<State> state = new FlagsWrapper<State>();

        /// <summary>
        /// Server UTC time from the latest heartbeat; null until the first one arrives.
        /// </summary>
        public DateTime? lastHeartBeatTime { get; private set; }

        public Action OnZenmetorOnDisconnect;
        public Action<Exception, List<System.Diagnostics.StackFrame>> OnZenmetorOnException;

        string cgsServerCode;
        string edgeDistributorUri;

        ActionSequence authenticationOpp;

        public virtual void Initialize(string cgsServerCode, string gameCode, string edgeDistributorUri)
        {
            this.cgsServerCode = cgsServerCode;
			this.edgeDistributorUri = edgeDistributorUri;
            
			Gluon.Instance.loginType = LoginType.NONE;

			Gluon.Instance.InitGluon (gameCode, null, Handle_GluonLogMessage, Handle_GluonDisconnect, Handle_GluonException, edgeDistributorUri);
			// Removing the handler before adding it keeps a single heartbeat subscription, even
			// though Restart calls Initialize again on every reconnect.
			GluonClient.Instance.OnUtcHeartbeat -= Handle_UtcHeartbeat;
			GluonClient.Instance.OnUtcHeartbeat += Handle_UtcHeartbeat;
        }

        void Handle_UtcHeartbeat(DateTime currentTime)
        {
            lastHeartBeatTime = currentTime;
        }

        public virtual void AttemptAuthentication(Action<bool> Handle_AuthenticationResult, float timeout)
        {
            // Login's callback covers the in-progress case. The other two outcomes are reported
            // immediately: true when already logged in and false on error.
            switch(Gluon.Instance.Login(result => LangUtils.InvokeEvent(Handle_AuthenticationResult, result)))
            {
                case LoginState.LOGIN_IN_PROGRESS:
                    break;
                case LoginState.ALREADY_LOGGED_IN:
                    LangUtils.InvokeEvent(Handle_AuthenticationResult, true);
                    break;
                case LoginState.ERROR:
                    LangUtils.InvokeEvent(Handle_AuthenticationResult, false);
                    break;
            }
        }
        
        void Handle_GluonLogMessage(string messageText, LogLevel logLevel, int systemId)
        {
            switch (logLevel)
            {
                case LogLevel.LOG_LEVEL_DEBUG:
                    break;
                case LogLevel.LOG_LEVEL_ERROR:
                    break;
                case LogLevel.LOG_LEVEL_WARN:
                    break;
                case LogLevel.LOG_LEVEL_INFO:
                    break;
            }
        }

        void Handle_GluonDisconnect(DisconnectReason reason, string description)
        {
            ///Handle multiple sign in issue
            if (description.Contains("Player is already logged in. Closing") || description.Contains("Player is already present in system.")) {


                // The popup flag makes this block run once. The error is logged and the flag set
                // even when the game is already loaded and no popup is shown.
                if (!CustomAndroidUtils.networkSignInErrorPopupShowing)
				{
                    UnityEngine.Debug.LogError("DDD: ZenmetorOn.Handle_GluonDisconnect -> " + description);

                    if (!CustomAndroidUtils.isGameLoaded)
                    {
                        EnvComponent.Instance.UserAccountConflictPopup();
                    }
                    
                    CustomAndroidUtils.networkSignInErrorPopupShowing = true;
				}
            }

            // Every disconnect, including a duplicate-login one, raises OnZenmetorOnDisconnect and
            // then reconnects at once.
            LangUtils.InvokeEvent(OnZenmetorOnDisconnect);
            Connect();
        }

        void Handle_GluonException(Exception ex, List<System.Diagnostics.StackFrame> stackFrames)
        {
            LangUtils.InvokeEvent(OnZenmetorOnException, ex, stackFrames);
            // Unlike a disconnect, an exception goes through ReConnect, which reinitializes Gluon
            // before connecting.
            ReConnect();
        }

        public override void Update()
        {
            base.Update();
            
            if (srvState == SrvState.Running)
            {
                Gluon.Instance.Think();
            }
        }

        public virtual CustomGameServerMessageMessage SendCGSMessage(string requestBody, float timeOut)
        {
            // A timeOut of 0 selects the configured timeout for ZenmetorOnCGSMessage; any other
            // value, such as 3, is passed unchanged. The response callback is empty, so the caller
            // works from the returned message object.
            return Gluon.Instance.CustomGameServerMessage(requestBody, cgsServerCode, msg => { }, timeOut == 0 ? Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnCGSMessage) : timeOut);
        }

        public virtual void GetLeaderboardEntriesByRankRange(string leaderboardZenmetorOnId, 
			long from, 
			long to,
			System.Action<zenmetor.Gluon.GetLeaderboardEntriesByRankRangeMessage> onResponse)
        {
            Gluon.Instance.GetLeaderboardEntriesByRankRange(leaderboardZenmetorOnId, 
				from, 
				to, 
				zenmetor.Gluon.EntityType.PLAYER,
				msg => LangUtils.InvokeEvent(onResponse, msg), 
				Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnLBEntriesByRankRange));
        }

        public virtual void GetLeaderboardPlayerEntry(string leaderboardZenmetorOnId,
            System.Action<zenmetor.Gluon.GetLeaderboardEntriesMessage> onResponse)
        {
			// The current player's id is wrapped in a one-item list so that the list-based lookup
			// asks only for this player.
			List<string> tempPlayerIDList = new List<string>() { Gluon.Instance.playerInfo.playerId };

            Gluon.Instance.GetLeaderboardEntries(leaderboardZenmetorOnId, tempPlayerIDList, zenmetor.Gluon.EntityType.PLAYER, msg => LangUtils.InvokeEvent(onResponse, msg), (float)Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnLBPlayerEntry));
        }

        public virtual void SetLeaderboardPlayerEntry(string leaderboardZenmetorOnId,
            long score,
            System.Action<zenmetor.Gluon.SetLeaderboardEntryMessage> onResponse)
        {
			// The entry is built from the current player's id. null is passed where the other
			// calls pass a timeout.
			Gluon.Instance.SetLeaderboardEntry(new LeaderboardEntry(leaderboardZenmetorOnId, Gluon.Instance.playerInfo.playerId, score),
                msg => LangUtils.InvokeEvent(onResponse, msg), null);
        }

        void Authenticate()
        {
            // Terminating the previous sequence keeps at most one authentication attempt running;
            // each outcome clears the field when it finishes.
            if(authenticationOpp != null)
            {
                authenticationOpp.Terminate();
            }

            authenticationOpp = new ActionSequence(
                new ActionDelayRealtimeSec(1),
                new Authentication(
			    () =>
			    {
				    state.Set(State.CONNECTION_ESTABLISHED);

                    RegisterIfNotYet();
                    Env.networkWatchdog.Reset();

                    authenticationOpp = null;
			    },
			    () =>
			    {
				    // Both non-success callbacks clear the flag and go through ReConnect, which
				    // ends in another Authenticate. Authentication therefore repeats until it
				    // succeeds.
				    state.Reset(State.CONNECTION_ESTABLISHED);

                    authenticationOpp = null;
                    ReConnect();
			    },
			    () =>
			    {
				    state.Reset(State.CONNECTION_ESTABLISHED);

                    authenticationOpp = null;
                    ReConnect();
			    }
    			)
            );

            authenticationOpp.Start();
        }

        private void RegisterIfNotYet()
        {
            // An empty value means not registered yet. The first write stores true.ToString(),
            // which is "True", so later calls skip the write.
            string registeredValue = PlayerPrefs.GetString(GLUON_REGISTER_KEY, string.Empty);
            if (registeredValue == string.Empty)
            {
                PlayerPrefs.SetString(GLUON_REGISTER_KEY, true.ToString());
                PlayerPrefs.Save();
            }

        }

        public void Connect()
        {
            state.Reset(State.CONNECTION_ESTABLISHED);

            // When the client already reports connected, it is disconnected instead of connected;
            // Authenticate starts either way.
            if (!GluonClient.Instance.IsConnected())
            {
                GluonClient.Instance.Connect();
            }
            else
            {
                GluonClient.Instance.Disconnect();
            }

            Authenticate();
        }
        public void ReConnect()
        {
            Restart();
        }

        public bool IsConnectionEstablished()
        {
            return state.Has(State.CONNECTION_ESTABLISHED);
        }

        public void Restart()
        {
            // Reinitializes with the codes currently in Env.ids and the edgeDistributorUri kept
            // from the previous Initialize.
            Initialize(Env.ids.cgsCode, Env.ids.gameCode, edgeDistributorUri);
            Connect();
        }

	    void Log(string message)
	    {
	    }

		#region ResetUserStuff

		void ResetGluonUser()
		{
			Gluon.Instance.DeleteAllAttributes(Gluon.Instance.playerInfo.playerId,
				deleteAllAttributesMessage =>
				{
					haveAnswer = true;
					Log(string.Format("Response succeeded: {0}",
						deleteAllAttributesMessage.succeeded));
				});
		}

		bool haveAnswer = false;

		/// <summary>
		/// Blocks the caller until an answer arrives or timeoutS seconds of real time pass.
		/// haveAnswer is set by a failed login, by the delete-all-attributes response, or, when
		/// Gluon is initialized here, by an error log, a disconnect or an exception.
		/// </summary>
		public virtual void ResetUser()
		{
			Log("Starting");
			haveAnswer = false;
			var start = Time.realtimeSinceStartup;
			// With loginType NONE, Gluon is initialized with handlers that only end the wait, and
			// the attributes are deleted after a successful login. Otherwise they are deleted
			// directly.
			if (Gluon.Instance.loginType == LoginType.NONE)
			{
				Gluon.Instance.InitGluon(Env.ids.gameCode, null,
					(string messageText, LogLevel logLevel, int systemId) =>
					{
						if (logLevel == LogLevel.LOG_LEVEL_ERROR)
						{
							Log(messageText);
							haveAnswer = true;
						}
					},
					(DisconnectReason reason, string description) =>
					{
						Log(String.Format("Disconnected: {0}, description = {1}", reason, description));
						haveAnswer = true;
					},
					(System.Exception exception, List<System.Diagnostics.StackFrame> stackTrace) =>
					{
						StringBuilder sb = new StringBuilder();
						foreach (var item in stackTrace)
						{
							sb.AppendLine(item.ToString());
						}
						Log(string.Format("Network error: {0}, stackTrace: {1}", exception.Message, sb.ToString()));
						haveAnswer = true;
					}, edgeDistributorUri);
				Gluon.Instance.Login(success =>
				{
					if (!success)
					{
						Log("Auth error");
						haveAnswer = true;
					}
					else
					{
						ResetGluonUser();
					}
				});
			}
			else
			{
				ResetGluonUser();
			}

			// The loop calls Think itself and never yields. With no answer it stops once 5 seconds
			// of realtimeSinceStartup have passed.
			while (!haveAnswer)
			{
				Gluon.Instance.Think();
				if (Time.realtimeSinceStartup - start >= timeoutS)
				{
					Log("Timeout");
					break;
				}
			}
		}
		#endregion

		public void Shutdown()
        {
	        Gluon.Instance.Disconnect();
        }
    }

	/// <summary>
	/// Offline variant: Initialize and Update do nothing, authentication always reports success,
	/// and SendCGSMessage returns null, so its callers must handle null. The leaderboard methods
	/// and Connect are inherited unchanged.
	/// </summary>
	public class ZenmetorOnOffline : ZenmetorOn
	{
		public override void Initialize(string cgsServerCode, string gameCode, string edgeDistributorUri) { }
		public override void AttemptAuthentication(Action<bool> Handle_AuthenticationResult, float timeout) { LangUtils.InvokeEvent(Handle_AuthenticationResult, true); }
		public override void Update() { }
		public override CustomGameServerMessageMessage SendCGSMessage(string requestBody, float timeOut) { return null; }
	}

}
