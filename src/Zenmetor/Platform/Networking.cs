using System;

namespace Zenmetor.Platform
{
	// The device's internet connection, with an event when it changes.
	public static class Networking
	{
		public enum InternetConnectionStatus
		{
			Unknown,
			Offline,
			Online
		}

		private static InternetConnectionStatus _lastStatus = InternetConnectionStatus.Unknown;

		public static event Action<InternetConnectionStatus> onConnectionStatusChanged;

		public static InternetConnectionStatus connectionStatus
		{
			get
			{
				InternetConnectionStatus status = string.IsNullOrEmpty(AGlucnTools.Utils.GetNetworkStatus())
					? InternetConnectionStatus.Offline : InternetConnectionStatus.Online;
				if (status != _lastStatus)
				{
					_lastStatus = status;
					if (onConnectionStatusChanged != null)
						onConnectionStatusChanged(status);
				}
				return status;
			}
		}
	}
}
