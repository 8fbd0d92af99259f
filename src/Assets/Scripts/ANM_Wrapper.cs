/*
 * Holds a single wrapper over ANotificationManager. Init creates the instance once, starts the
 * manager with the push URL from GlucnABTesting and applies the enabled flag. The instance methods
 * pass scheduling and clearing calls straight to the manager.
 */
using UnityEngine;

public class ANM_Wrapper
{
	static private ANM_Wrapper _instance;
	/// <summary>
	/// Returns null until Init has run.
	/// </summary>
	static public ANM_Wrapper Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool Enable
	{
		get
		{
			return ANotificationManager.IsEnabled ();
		}
		set
		{
			ANotificationManager.SetEnabled (value);
		}
	}
	
	static public void Init (bool enable = true)
	{
		
		// Later Init calls do nothing, so their enable argument is ignored.
		if (_instance == null)
		{
			_instance = new ANM_Wrapper ();
			GlucnDebug.LogError("===================" + GlucnABTesting.Instance.PNUrl);
			ANotificationManager.Init (GlucnABTesting.Instance.PNUrl, "");
			// Runs after ANotificationManager.Init, so the enabled state is set on a manager that
			// has already started.
			_instance.Enable = enable;
		
		}
	}
	
	public void SendNotificationSecsFromNow (int seconds, string msg, string uri)
	{
		ANotificationManager.ScheduleNotificationSecFromNow (seconds, msg, uri);
	}
	
	public void SendNotificationMillisFromEpoch (long time, string msg, string uri)
	{
		ANotificationManager.ScheduleNotificationMillisFromEpoch (time, msg, uri);
	}
	
	public void ClearActive ()
	{
		ANotificationManager.ClearActiveNotifications ();
	}
	
	public void ClearScheduled ()
	{
		ANotificationManager.ClearScheduledNotifications ();
	}
}
