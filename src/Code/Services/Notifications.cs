/*
 * Schedules local device notifications when the app is paused with the play state loaded, and
 * clears them at startup and on resume. The on/off switch is stored in PlayerPrefs. Local
 * notifications also need the game settings flag. CreateAllLocalDeviceNotifications works out
 * delays for the nearest weapon and base upgrade completion, a full 3C supply, full energy and
 * each timer-locked mission reset, then adds four fixed reminders at 3, 7, 14 and 21 days. Each
 * notification is scheduled as seconds from now through ANM_Wrapper.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using UnityEngine;

namespace Services
{
	public class Notifications: Service
	{
		private const string NOTIFICATIONS_PREFS_KEY = "notifications_enabled";

		public override void StartUp()
		{
			base.StartUp();
			ClearAllDeviceLocalNotifications();
		}

		public override void OnApplicationPause(bool pause)
		{
			base.OnApplicationPause(pause);

			if(pause) 
			{
				if (Env.flags.Has(EnvFlags.PlayStateLoaded))
				{
					// Clearing before creating keeps repeated pauses from scheduling duplicates.
					ClearAllDeviceLocalNotifications();
					CreateAllLocalDeviceNotifications();
				}
			}
			else
			{
				// On resume, both scheduled and already delivered notifications are removed.
				ClearAllDeviceLocalNotifications();
			}
		}

		public string pushToken
		{
			get 
			{
				return "Not assigned";
			}
		}

		public bool anyNotificationsEnabled
		{
			// The stored default of 0 means notifications stay off until this is set.
			get { return PlayerPrefs.GetInt(NOTIFICATIONS_PREFS_KEY, 0) > 0;}
			set
			{
				PlayerPrefs.SetInt(NOTIFICATIONS_PREFS_KEY, value ? 1 : 0);

				// Turning notifications off only writes the preference and leaves the game setting
				// and scheduled notifications as they are.
				if(value)
				{
					Env.play.rules.gameState.gameSettingsData.NotificationsEnabled = true;
					Env.play.SetGameSettings(Env.play.rules.gameState.gameSettingsData);

					Env.playhaven.InitPushNotifications();
					CreateAllLocalDeviceNotifications();
				}
			}
		}

		public bool localNotificationsEnabled { get { return anyNotificationsEnabled && Env.play.rules.gameState.gameSettingsData.NotificationsEnabled; } }
		public bool pushNotificationsEnabled { get { return anyNotificationsEnabled; } }

		private void CreateAllLocalDeviceNotifications()
		{
			if (!localNotificationsEnabled) return;

			DateTime currentTime = Env.serverTime.UtcNow;
			IReference reference = Env.play.reference;

			//If graft or research is started
			string[] upgradesStarted = Env.play.GetUpgradesStartedWithTimer();

			// A value of -1 means no upgrade of that kind has been found yet.
			float minFromNowForWeaponUpgrade = -1;
			float minFromNowForBaseUpgrade = -1;

			if (upgradesStarted != null && upgradesStarted.Length > 0)
			{
				for (int i = 0; i < upgradesStarted.Length; ++i)
				{
					if (string.IsNullOrEmpty(upgradesStarted[i])) continue;
					StoreItemRef storeItemRef = Env.play.reference.Find<StoreItemRef>(upgradesStarted[i]);
					if (storeItemRef == null) continue;
					var watchdogItem = Env.watchdog.GetItem(storeItemRef.id);
					if (watchdogItem != null)
					{
						// Seconds until the watchdog item expires, which is negative if it has
						// already expired.
						float result = (float)(watchdogItem.ExpirationTime - Env.serverTime.UtcNow).TotalSeconds;
						UpgradeRef upgradeRef = Env.play.reference.Find<UpgradeRef>(storeItemRef.Get_item_id());
						if (upgradeRef != null)
						{
							if (upgradeRef is WeaponUpgradeRef)
							{
								// Keeps the smallest remaining time, so upgrades ending in 300 s
								// and 120 s give 120 s.
								if (minFromNowForWeaponUpgrade < 0 || minFromNowForWeaponUpgrade > result)
									minFromNowForWeaponUpgrade = result;
							}
							if (upgradeRef is BaseUpgradeRef)
							{
								if(minFromNowForBaseUpgrade < 0 || minFromNowForBaseUpgrade > result)
									minFromNowForBaseUpgrade = result;
							}
						}
					}
				}

				// Only positive times are scheduled, truncated to whole seconds.
				if (minFromNowForWeaponUpgrade > 0)
					CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_YOUR_WEAPON_UPGRADE_HAS_COMPLETED!"), new TimeSpan(0, 0, (int)minFromNowForWeaponUpgrade));

				if (minFromNowForBaseUpgrade > 0)
					CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_YOUR_BASE_HAS_BEEN_UPGRADED_SUCCESSFULLY!"), new TimeSpan(0, 0, (int)minFromNowForBaseUpgrade));
			}

			//If 3с is full
			if (!Env.supplyCollector.full)
			{
				BaseDescriptor baseDescriptor = Env.play.GetEquippedBaseDescriptor();

				// The missing fraction times the cap gives the missing TC, which is divided by the
				// per-second rate (the hourly rate over 3600). For example, supplyPercent 0.25
				// with cap 1000 leaves 750 TC; at 3600 per hour that is 1 per second, so 750 s.
				float masterVaultPercent = 1 - Env.supplyCollector.supplyPercent;
				float masterVaultTC = masterVaultPercent * baseDescriptor.supply_cap;
				float haveToCollectTCPerSec = baseDescriptor.tc_generation_per_hour / (60 * 60); 
				int secondsToFull = (int)(masterVaultTC / haveToCollectTCPerSec);

				CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_3C_SUPPLY_IS_FULL"), new TimeSpan(0, 0, secondsToFull));
			}

			//If energy is full
			if (!Env.energy.Full)
			{
				int energyMaxBars = RefUtils.GetInt(reference, "energy_max_bars");
				int energyRestoreTimeInSec = RefUtils.GetInt(reference, "energy_restore_time");
				
				// Time to the next bar plus one full restore period for each further missing bar;
				// max 5, 2 bars, 300 s left and 600 s per bar give 300 + 2 × 600 = 1500 s.
				int timeBefore = Env.energy.SecondsBeforeRestoring;
				if (energyMaxBars - Env.play.rules.gameState.PlayerData.EnergyBars > 1)
				{
					timeBefore += (energyMaxBars - Env.play.rules.gameState.PlayerData.EnergyBars - 1 ) * energyRestoreTimeInSec;
				}
				
				CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_ENERGY_IS_FULL"), new TimeSpan(0, 0, timeBefore));
			}

			//If Contracts are reset 
			List<MissionRef> refs = Env.play.reference.GetAll<MissionRef>().FindAll(m => !m.hidden);
			if (refs.Count > 0)
			{
				for (int i = 0; i < refs.Count; ++i)
				{
					if (Env.play.IsMissionShown(refs[i].id) && Env.play.rules.IsMissionLockedByTimer(refs[i].id, currentTime))
					{
						// Each shown mission locked by its timer gets its own notification at its
						// reset time.
						int timeLeft = (int)(Env.play.GetTimeWhenMissionResets(refs[i]) - currentTime).TotalSeconds;
						CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_NEW_CONTRACTS_ARE_AVAILABLE"), new TimeSpan(0, 0, timeLeft));
					}
				}
			}

			//Generic Ones
			CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_STREETS_ARE_UNSAFE"), new TimeSpan(3, 0, 0, 0));
			CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_YOU_HAVE_MISSIONS"), new TimeSpan(7, 0, 0, 0));
			CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_HELP_US"), new TimeSpan(14, 0, 0, 0));
			CreateLocalDeviceNotification(Strings.GetParticularString("Local notification", "LID_WHERE_DID_YOU_GO"), new TimeSpan(21, 0, 0, 0));

			RegisterAllCreatedLocalDeviceNotification();
		}

		private void CreateLocalDeviceNotification(string message, TimeSpan span)
		{
			// The total seconds are converted to an int before scheduling.
			ANM_Wrapper.Instance.SendNotificationSecsFromNow(Convert.ToInt32(span.TotalSeconds), message, null);
		}

		private void RegisterAllCreatedLocalDeviceNotification()
		{
		}

		public void ClearAllDeviceLocalNotifications()
		{
			ANM_Wrapper.Instance.ClearScheduled();
			ANM_Wrapper.Instance.ClearActive();
		}

		public void ClearNotificationsCount()
		{
			if (!anyNotificationsEnabled) return;
		}

		public void TryShowEnableAnyNotificationsPopup()
		{
			if (anyNotificationsEnabled) return;

			// The property setter writes the preference, updates the game settings, initializes
			// push notifications and schedules the local ones.
			anyNotificationsEnabled = true; 
			Env.play.rules.gameState.gameSettingsData.NotificationsEnabled = true;
		}
	}
}
