/*
 * Holds player settings saved with the game state. The notifications flag also pushes its value to
 * ANM_Wrapper.
 */
using System;
using UnityEngine;
using Zenmetor.Plugins.AStats;

namespace Zenmetor.ContractKiller3.Game.Server
{
	[Serializable]
	public class GameSettingsData
	{
		public bool MusicEnabled;
		
		public bool SoundsEnabled;
    	
		public int SensivityLevel;
    	
		bool _notification;
		/// <summary>
		/// Stays false until the first assignment to NotificationsEnabled, which takes the
		/// initialization branch.
		/// </summary>
		bool _notificationInitialized = false;
	

    	
		public bool NotificationsEnabled
		{
			get { return _notification; }
			set 
			{
				_notification = value;

				// After the first set, the wrapper is updated and an analytics event is logged
				// only when the value differs from the wrapper's current state.
				if (_notificationInitialized)
				{
					if (ANM_Wrapper.Instance.Enable != _notification)
					{
						ANM_Wrapper.Instance.Enable = _notification;
						ADebug.Log("DDD: Notification set to " + ANM_Wrapper.Instance.Enable);
						var kEvent = new KontagentEvent();
						kEvent.St1("Notifications_Set_To");
						kEvent.St2(ANM_Wrapper.Instance.Enable.ToString());
						Kontagent.LogEvent("NOTIFICATIONS", kEvent);
					}
				}
				else	// Initialize notification
				{
					if (ANM_Wrapper.Instance != null)
					{
						ANM_Wrapper.Instance.Enable = _notification;
						ADebug.Log("DDD: GameSettingsData -> Initializing Notification to " + ANM_Wrapper.Instance.Enable);
					}
					else
					{
						ADebug.LogError("DDD: GameSettingsData.NotificationsEnabled -> Failed to set. ANM_Wrapper not initialized.");
					}
					
					_notificationInitialized = true;
				}
			}
		}


		public bool BraggingEnabled;
	}
}
