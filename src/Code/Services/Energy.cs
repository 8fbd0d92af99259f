/*
 * Counts down to the next energy bar restore on server time, sends the remaining seconds whenever
 * the whole-second value changes, and sends an energy-changed message once the restore moment
 * arrives. The restore moment is the player's last energy spend-or-restore time plus the
 * configured restore span. It is computed in StartUp and again on every MessageEnergyChanged this
 * service receives. Update does nothing during gameplay, before the play state loads, during a
 * tutorial, when energy is full or without valid server time.
 */
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Services
{
	public class Energy: Service, MessageEnergyChanged.ISubscriber
	{
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("GlobalLogger.Energy");
			}
		}

		public int SecondsBeforeRestoring { get { return _secondsLeftBeforeRestoring; } }
		/// <summary>
		/// Before StartUp the max count is 0, so any non-negative bar count reads as full.
		/// </summary>
		public bool Full { get { return Env.play.rules.gameState.PlayerData.EnergyBars >= _energyBarsMaxCount; } }

		private int _energyBarsMaxCount;
		private TimeSpan _restoreTimeSpan;

		private DateTime _energyRestoreTime;
		private int _secondsLeftBeforeRestoring;


		public override void StartUp()
		{
			base.StartUp();

			GameMessenger.Get<MessageEnergyChanged>().Subscribe(this);

			_energyBarsMaxCount = RefUtils.GetInt(Env.play.reference, "energy_max_bars");
			// The configured value is whole seconds; for example, 600 gives a ten-minute span.
			_restoreTimeSpan = new TimeSpan(0, 0, RefUtils.GetInt(Env.play.reference, "energy_restore_time"));

			_energyRestoreTime = Env.play.rules.gameState.PlayerData.LastEnergyWaistOrRestore + _restoreTimeSpan;
		}

		public override void ShutDown()
		{
			GameMessenger.Get<MessageEnergyChanged>().Unsubscribe(this);

			base.ShutDown();
		}

		public override void Update()
		{
			if (GameplayController.isGameplayActive)
			{
				return;
			}

			base.Update();

			if (SkipUpdate()) return;

			UpdateSeconds();
			CheckForEnergyUpdate();
		}
		
		public void OnEnergyChanged(int amount)
		{
			// The amount is not used; the restore time is always rebuilt from the stored last
			// spend-or-restore time.
			_energyRestoreTime = Env.play.rules.gameState.PlayerData.LastEnergyWaistOrRestore + _restoreTimeSpan;
		}


		private bool SkipUpdate()
		{
			if (!Env.flags.Has(EnvFlags.PlayStateLoaded)) return true;
			if (Env.tutorial != null) return true;
			if (Full) return true;
			if (!Env.serverTime.HasValidServerTime) return true;
			if (GameplayController.Present) return true;

			return false;
		}

		private void UpdateSeconds()
		{
			// Truncated to whole seconds and clamped at zero; restore at 12:10:00 and now
			// 12:09:30.7 give 29. The message is sent only when the value changes, so roughly once
			// per second.
			int seconds = (int)(_energyRestoreTime - Env.serverTime.UtcNow).TotalSeconds;
			seconds = Mathf.Max(0, seconds);
			if (seconds != _secondsLeftBeforeRestoring)
			{
				_secondsLeftBeforeRestoring = seconds;
				GameMessenger.Get<MessageEnergyRestoreTimeRemaining>().Send(seconds);
			}
		}

		private void CheckForEnergyUpdate()
		{
			// While this holds, the message is sent again on every Update until the restore time
			// moves past now or Full becomes true.
			if (Env.serverTime.UtcNow >= _energyRestoreTime)
			{
				GameMessenger.Get<MessageEnergyChanged>().Send(Env.play.rules.GetEnergyParamsByTime(Env.serverTime.UtcNow));
			}
		}
	}
}
