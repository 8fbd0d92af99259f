/*
 * Takes a player through Facebook sign-in and then an Edge server authentication or registration,
 * and reports one boolean result through the caller's delegate. LoginFacebookPlayer and
 * RegisterFacebookPlayer store that delegate and set the registering flag. If the wrapper already
 * reports COMPLETE, they connect straight away; otherwise they call facebook.Login with
 * OnFacebookLoggedIn, which reads the flag to pick the connect callback. Each connect callback
 * sends its request, and the response handler copies the login id, session and player info into
 * the shared Gluon instance and keeps the session in PlayerPrefs. The flag and delegate belong to
 * the instance, and each start call overwrites them, so two overlapping flows on one instance
 * share them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using zenmetor.Gluon;
using zenmetor.Gluon.Internal;

/// <summary>
/// Common Facebook login flow. New games are free to write their own.
/// </summary>
public class LoginFacebookFlow
{
	
	/// <summary>
	/// Each start call replaces this delegate, so only the most recent caller hears the outcome of
	/// a flow.
	/// </summary>
	public OnFacebookLoginCompleteDelegate onFacebookLoginComplete		= null;
	public float? timeout;
	
	/// <summary>
	/// Set before facebook.Login is called, because OnFacebookLoggedIn runs later and uses it to
	/// choose registration (true) or authentication (false).
	/// </summary>
	private bool	                registering;
	FacebookWrapper facebook;
	
	/// The delegate that our callers will have called when the connection attempt is complete.
	public delegate void OnFacebookLoginCompleteDelegate(bool success);
	
	//Initializes the LoginFacebookFlow 
	public LoginFacebookFlow()
	{
		// The wrapper is captured once here, and every later call in this class uses this
		// reference.
		facebook = Gluon.Instance.facebookWrapper;
	}

	/// <summary>
	/// Returns the name of the currently logged in Facebook player 
	/// </summary>
	public string GetFacebookName()
	{
		GluonClient.Instance.LogMessage("[FacebookFlow] Getting Facebook Name: " + facebook.name, LogLevel.LOG_LEVEL_DEBUG);
		return facebook.name;
	}
	
	/// <summary>
	/// Logs the player out of Facebook 
	/// </summary>
	public bool FacebookLogout()
	{
		// A logout goes ahead only from COMPLETE or NOT_STARTED. Any other status returns false
		// without calling Logout, so the caller must check the result.
		if (facebook.status == FacebookStatus.COMPLETE || facebook.status == FacebookStatus.NOT_STARTED)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Logging out of Facebook",LogLevel.LOG_LEVEL_DEBUG);																						
			facebook.Logout();
			return true;
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] FacebookLogout failed! facebook.status NOT complete or an error occurred.", LogLevel.LOG_LEVEL_DEBUG);
			return false;
		}
	}
	
	private void TriggerCallersFBLoginDelegate(bool success)
	{				
		// With no delegate set, the result is dropped without notice.
		if(onFacebookLoginComplete != null)
		{
			try
			{
				// A throwing delegate must not break the flow, so the catch below reports the
				// exception instead of letting it propagate into the wrapper or server callback.
				onFacebookLoginComplete(success);
			}
			catch(Exception ex)
			{
				// Add some info about this class into the exception stack so we can pinpoint the error
				StackTrace stackTrace = new StackTrace(1, true);
				// The stack frames passed to OnException are the exception's own frames followed
				// by the frames that called this method. The skip of 1 above leaves this method
				// itself out.
				StackTrace exceptionStackTrace = new StackTrace(ex, true);			
				List<StackFrame> errorStackFramesList = exceptionStackTrace.GetFrames().ToList();
				errorStackFramesList.AddRange(stackTrace.GetFrames().ToList());
				GluonClient.Instance.OnException(ex, errorStackFramesList);				
			}
		}								
	}
	
	/// This is the callback passed to the facebook wrapper.
	public void OnFacebookLoggedIn(bool success)
	{
		GluonClient.Instance.LogMessage("[FacebookFlow] OnFacebookLoggedIn callback called! Success = " + success, LogLevel.LOG_LEVEL_DEBUG);
		
		if (success)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Connecting to Edge with FB\n"
				+ "[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId
				+ "\n[FacebookFlow] id: " + facebook.id
				+ "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId,
				LogLevel.LOG_LEVEL_DEBUG
			);
			// A true value here means RegisterFacebookPlayer started the flow; false means
			// LoginFacebookPlayer did.
			if (registering)
			{
				GluonClient.Instance.LogMessage("[FacebookFlow] Registering Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
				GluonImpl.Instance.Connect(OnConnectRegisterFacebook);
			}
			else
			{
				GluonClient.Instance.LogMessage("[FacebookFlow] Authenticating Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
				GluonImpl.Instance.Connect(OnConnectAuthenticateFacebook);
			}
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] OnFacebookLoggedIn Failed!", LogLevel.LOG_LEVEL_DEBUG);
			// A failed Facebook login ends the flow here, with no server connection attempted.
			TriggerCallersFBLoginDelegate(false);
		}
	}
	
	private void OnAuthenticated(AuthenticateFacebookPlayerMessage afpm)
	{
		GluonClient.Instance.LogMessage("[FacebookFlow] OnAuthenticated called!", LogLevel.LOG_LEVEL_INFO, WSClassifications.CLASS_USER);

		// On success the server's response becomes the current identity. The order does not
		// matter, but all fields must be set before the delegate fires so the caller sees them.
		if (afpm.succeeded)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Authenticate Facebook Successful!",LogLevel.LOG_LEVEL_INFO, WSClassifications.CLASS_USER);
			
			// The server's loginId replaces udid. LoginFacebookPlayer only fills udid when it is
			// empty, so later flows reuse this id.
			Gluon.Instance.udid = afpm.response.loginId;
			Gluon.Instance.session = afpm.response.session;
			Gluon.Instance.playerInfo.playerId = afpm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = afpm.response.playerInfo.nickName;
			Gluon.Instance.loginType = LoginType.FACEBOOK;
			
			PlayerPrefs.SetString("LastLoginType", "Facebook");
			// An empty or null session deletes any saved "Session" key, so a stale session is not
			// restored later; otherwise the new session is stored.
			if (string.IsNullOrEmpty(afpm.response.session) == true)
			{
				if (PlayerPrefs.HasKey("Session") == true)
				{
					PlayerPrefs.DeleteKey("Session");
				}
			}
			else
			{
				PlayerPrefs.SetString("Session", afpm.response.session);
			}
			
			// Prefs are flushed before the caller is notified, so the saved state exists even if
			// the delegate throws.
			PlayerPrefs.Save();
			
			TriggerCallersFBLoginDelegate(true);
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] OnAuthenticated Failed!",LogLevel.LOG_LEVEL_INFO, WSClassifications.CLASS_USER);
			GluonClient.Instance.LogMessage("[FacebookFlow] Error Type: " + afpm.response.errorType + "\nDescription: " + afpm.response.description,LogLevel.LOG_LEVEL_INFO, WSClassifications.CLASS_USER);
			// The delegate only carries a bool, so callers read the error type and description
			// from the Gluon instance.
			Gluon.Instance.loginError = afpm.response.errorType;
			Gluon.Instance.loginErrorDescription = "AuthenticateFacebookPlayer error: " + afpm.response.description;
			TriggerCallersFBLoginDelegate(false);
		}
	}
	
	private void OnConnectAuthenticateFacebook(bool success)
	{
		if (success)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Connect success, now Authenticate FB player...", LogLevel.LOG_LEVEL_DEBUG);
			GluonInternal.AuthenticateFacebookPlayer(
				Gluon.Instance.udid, 
				facebook.auth, 
				facebook.id, 
				"millardfilmore", 
				Gluon.Instance.gameId, 
				OnAuthenticated
				);
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
			
			// An error already recorded, for example by Connect itself, is kept; SEND_ERROR is
			// filled in only when nothing was set.
			if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
			{
				Gluon.Instance.loginError = ErrorType.SEND_ERROR;
			    Gluon.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
			}

					
			TriggerCallersFBLoginDelegate(false);
		}
	}
	
	/// Query the authentication status of the Facebook player against the Edge server.
	public void LoginFacebookPlayer(OnFacebookLoginCompleteDelegate oFA)
	{
		registering = false;
		onFacebookLoginComplete = oFA;
		
		GluonClient.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);

		// The udid is resolved in order: the in-memory value, then the saved "GluonLoginId" pref,
		// then the device identifier. On a fresh install with no pref, the device identifier is
		// used.
		if (string.IsNullOrEmpty(Gluon.Instance.udid))
		{
			Gluon.Instance.udid = PlayerPrefs.GetString("GluonLoginId");
		}

		// udid needs to be set either if this is a new account or we're first installing the app
		if (string.IsNullOrEmpty(Gluon.Instance.udid))
		{
			Gluon.Instance.udid = SystemInfo.deviceUniqueIdentifier;
		}
		
		if (string.IsNullOrEmpty(Gluon.Instance.udid))
		{
			// The flow carries on even with an empty udid and sends it as is.
			GluonClient.Instance.LogMessage("[FacebookFlow] Somehow we were unable to set the device id",LogLevel.LOG_LEVEL_WARN);
		}
		
		// COMPLETE means the wrapper already holds the auth token and id, so the Facebook login
		// step is skipped.
		if (facebook.status == FacebookStatus.COMPLETE)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Already Logged In! Moving on to authenticating...", LogLevel.LOG_LEVEL_DEBUG);
			
			// We don't need to attempt facebook.Login
			GluonClient.Instance.LogMessage("[FacebookFlow] Connecting to Edge with FB\n"
				+ "[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId
				+ "\n[FacebookFlow] id: " + facebook.id
				+ "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId,
				LogLevel.LOG_LEVEL_DEBUG
			);
							
			GluonClient.Instance.LogMessage("[FacebookFlow] Authenticating with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
			GluonImpl.Instance.Connect(OnConnectAuthenticateFacebook);
		}
		else if(facebook != null)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
			
			//if we don't have a valid session then try and log in
			facebook.Login(OnFacebookLoggedIn);
		}
	}
	
	/// <summary>
	/// Mirrors OnAuthenticated for the register path; only the error description prefix differs.
	/// </summary>
	private void OnRegistered(RegisterFacebookPlayerMessage rfpm)
	{
		GluonClient.Instance.LogMessage("[FacebookFlow] OnRegistered called!", LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
		
		if (rfpm.succeeded)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Register Facebook Successful!",LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
			
			// As in OnAuthenticated, the returned loginId becomes udid, which ties later logins to
			// the registered account.
			Gluon.Instance.udid = rfpm.response.loginId;
			Gluon.Instance.session = rfpm.response.session;
			Gluon.Instance.playerInfo.playerId = rfpm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = rfpm.response.playerInfo.nickName;
			Gluon.Instance.loginType = LoginType.FACEBOOK;
			
			PlayerPrefs.SetString("LastLoginType", "Facebook");
			
			if (string.IsNullOrEmpty(rfpm.response.session) == true)
			{
				if (PlayerPrefs.HasKey("Session") == true)
				{
					PlayerPrefs.DeleteKey("Session");
				}
			}
			else
			{
				PlayerPrefs.SetString("Session", rfpm.response.session);
			}
			
			PlayerPrefs.Save();
			
			TriggerCallersFBLoginDelegate(true);
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] OnRegistered Failed!", LogLevel.LOG_LEVEL_DEBUG);
			GluonClient.Instance.LogMessage("[FacebookFlow] Error Type: " + rfpm.response.errorType + "\nDescription: " + rfpm.response.description, LogLevel.LOG_LEVEL_DEBUG);
			Gluon.Instance.loginError = rfpm.response.errorType;
			Gluon.Instance.loginErrorDescription = "RegisterFacebookPlayer error: " + rfpm.response.description;
			TriggerCallersFBLoginDelegate(false);		
		}
	}
	
	/// <summary>
	/// Same failure handling as OnConnectAuthenticateFacebook, but on success it sends a
	/// registration request instead.
	/// </summary>
	private void OnConnectRegisterFacebook(bool success)
	{
		if (success)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Connect success, now Register FB player...", LogLevel.LOG_LEVEL_DEBUG);
			GluonInternal.RegisterFacebookPlayer(
				Gluon.Instance.udid, 
				facebook.auth,
				facebook.id, 
				"millardfilmore", 
				Gluon.Instance.gameId, 
				OnRegistered
				);
		}
		else
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);

			// Keeps any earlier error and fills in SEND_ERROR only when none is recorded.
			if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
			{
				Gluon.Instance.loginError = ErrorType.SEND_ERROR;
			    Gluon.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
			}
					
			TriggerCallersFBLoginDelegate(false);
		}
	}
	
	/// Register a new Facebook player with Gluon Edge
	public void RegisterFacebookPlayer(OnFacebookLoginCompleteDelegate oFA)
	{
		// Unlike LoginFacebookPlayer, this path does not fill udid from prefs or the device, so it
		// sends whatever Gluon.Instance.udid holds.
		registering = true;
		onFacebookLoginComplete = oFA;
		
		GluonClient.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);
		
		// Skips the Facebook login when it is already COMPLETE; otherwise OnFacebookLoggedIn
		// continues to registration because registering is true.
		if (facebook.status == FacebookStatus.COMPLETE)		
		{
			// We don't need to attempt facebook.Login
			GluonClient.Instance.LogMessage("[FacebookFlow] Already signed in to Facebook, ready to auth with:"
				+ "\n[FacebookFlow] player name: " + Gluon.Instance.playerInfo.playerId
				+ "\n[FacebookFlow] id: " + facebook.id
				+ "\n[FacebookFlow] gameid: " + Gluon.Instance.gameId,
				LogLevel.LOG_LEVEL_DEBUG
			);
							
			GluonClient.Instance.LogMessage("[FacebookFlow] Registering with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, WSClassifications.CLASS_USER);
			GluonImpl.Instance.Connect(OnConnectRegisterFacebook);
		}
		else if(facebook != null)
		{
			GluonClient.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
			
			//if we don't have a valid session then try and log in
			facebook.Login(OnFacebookLoggedIn);
		}
	}
}
