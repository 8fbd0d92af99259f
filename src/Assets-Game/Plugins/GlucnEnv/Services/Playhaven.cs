using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	// The game's PlayHaven placements: which ad/cross-promotion content is asked for when.
	// The SDK stand-in shows nothing, so each request is only recorded and logged.
	public class Playhaven : Service
	{
		private Action _nextOnGUI;
		private readonly List<string> _requests = new List<string>();

		public void InitPushNotifications()
		{
			Request("push_notifications_init");
		}

		public void SetNextPlayhavenOnGUI(Action action)
		{
			_nextOnGUI = action;
		}

		public void NextPlayhavenOnGUI()
		{
			Action action = _nextOnGUI;
			_nextOnGUI = null;
			if (action != null)
				action();
		}

		public void GameLaunch()
		{
			Request("game_launch");
		}

		public void StoreLaunch()
		{
			Request("store_launch");
		}

		public void BankLaunch()
		{
			Request("bank_launch");
		}

		public void BankClose()
		{
			Request("bank_close");
		}

		public void InsufficientFundsHC()
		{
			Request("insufficient_funds_hc");
		}

		public void MissionSuccess(string missionId, int count)
		{
			Request("mission_success_" + missionId + "_" + count);
		}

		public void MissionFailure(string missionId, int count)
		{
			Request("mission_failure_" + missionId + "_" + count);
		}

		public void SendVgpResolutionRequest(PlayHaven.PurchaseResolution resolution)
		{
			Request("vgp_resolution_" + resolution);
		}

		private void Request(string placement)
		{
			_requests.Add(placement);
			Debug.Log("Playhaven: " + placement);
		}
	}
}
