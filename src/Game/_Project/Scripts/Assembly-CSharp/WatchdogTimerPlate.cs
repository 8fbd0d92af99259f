using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
	// Counts down the time left on a watchdog item (an upgrade in progress, a timed offer).
	public class WatchdogTimerPlate : MonoBehaviour
	{
		public UITimerLabel Timer;

		private WatchdogItem _item;

		public void Init(WatchdogItem item)
		{
			_item = item;
			UpdateTimer();
		}

		void Update()
		{
			if (_item != null)
			{
				UpdateTimer();
			}
		}

		void UpdateTimer()
		{
			int seconds = Mathf.Max(0, (int)(_item.ExpirationTime - Env.serverTime.UtcNow).TotalSeconds);
			Timer.Hours = seconds >= 3600;
			Timer.UpdateTimer(seconds);
		}
	}
}
