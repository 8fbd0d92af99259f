/*
 * Watches connectivity while the play state is loaded and the game has started, and calls
 * TryRestartApp when the app resumes from pause or when the server connection is re-established
 * after a disconnect. The thresholds are read from the reference in StartUp. The disconnect flag
 * is set by an event subscribed in StartUp and removed in ShutDown. Update clears all tracking
 * state whenever either required flag is missing.
 */
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	public class AutoRestarter: Service
	{
		private float _deltaToRestartInMenu;
		private float _deltaToRestartInGameplay;
		private float _deltaToCheckNetwork;


		private float _noInternetTime;
		private bool _gluonDisconnected;

		private ActionSequence _checkNetwork;

		public override void StartUp()
		{
			base.StartUp();

			// The thresholds are read once per StartUp, so later changes to the reference need a
			// restart of the service to take effect.
			_deltaToRestartInMenu = RefUtils.GetFloat(Env.play.reference, "seconds_in_pause_to_restart_menu");
			_deltaToRestartInGameplay = RefUtils.GetFloat(Env.play.reference, "seconds_in_pause_to_restart_game");
			_deltaToCheckNetwork = RefUtils.GetFloat(Env.play.reference, "seconds_in_menu_to_restart_popup");

			_noInternetTime = 0;
			_gluonDisconnected = false;

			// Detached again in ShutDown, so the handler does not stay attached after the service
			// stops.
			Env.gluon.OnZenmetorOnDisconnect += Handle_GluonDisconnect;
		}

		public override void ShutDown()
		{
			base.ShutDown();

			Env.gluon.OnZenmetorOnDisconnect -= Handle_GluonDisconnect;
		}

		private void Handle_GluonDisconnect()
		{
			_gluonDisconnected = true;
		}

		public override void Update()
		{
			// Both flags are required, and resetting here keeps a disconnect seen before loading
			// from triggering once the game starts.
			if (!Env.flags.Has(EnvFlags.PlayStateLoaded) || !Env.flags.Has(EnvFlags.GameStarted)) 
			{
				_noInternetTime = 0;
				_gluonDisconnected = false;
				return;
			}

			// Any status other than Offline resets the offline timer.
			if (Zenmetor.Platform.Networking.connectionStatus != Zenmetor.Platform.Networking.InternetConnectionStatus.Offline)
			{
				_noInternetTime = 0;
			}
			else if (_noInternetTime <= 0 && !GameplayController.Present)
			{
				// Only when offline, with the timer not already armed and no gameplay controller
				// present, does the timer start from the configured delay.
				_noInternetTime = _deltaToCheckNetwork;
			}
			
			// This waits for both the disconnect event and a re-established connection, and clears
			// the flag first, so one disconnect leads to at most one attempt.
			if (_gluonDisconnected && Env.gluon.IsConnectionEstablished())
			{
				_gluonDisconnected = false;
				TryRestartApp();
			}
		}

		public override void OnApplicationPause(bool pause)
		{
			// Only resuming (pause false) attempts the restart, not going into the background.
			if (!pause)
			{
				TryRestartApp();
			}
		}

		private void TryRestartApp()
		{
		}

		private void Restart()
		{
			Env.shouldSoftRestart = true;
		}

		private float GetNotActiveTime()
		{
			// The later of the last heartbeat and the last request time is used, or just the
			// request time when there is no heartbeat.
			DateTime lastActiveDate = 
				Env.gluon.lastHeartBeatTime.HasValue && Env.gluon.lastHeartBeatTime.Value > Env.play.rules.gameState.lastRequestTime
					? Env.gluon.lastHeartBeatTime.Value 
					: Env.play.rules.gameState.lastRequestTime;

			// Example: heartbeat at 10:00:05, request at 10:00:00 and now 10:01:05 give 60
			// seconds.
			return (float)(Env.serverTime.ApproximatelyUtcNow - lastActiveDate).TotalSeconds;
		}
	}
}
