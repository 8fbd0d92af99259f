/*
 * Keeps the active leaderboard list and fills it through Env.play.SyncLeaderboards.
 * UpdateLeaderboards stores the result, broadcasts MessageLeaderboardsUpdated and clears the
 * in-progress flag. SyncIfNeeded completes at once while a sync is running or within one minute of
 * the last sync time, and otherwise requests a sync only when forced. Update passes forced false,
 * so it never starts a sync itself. The current PVP event is valid only until the earliest
 * leaderboard end.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	public class Leaderboards: Service
	{
		private List<LeaderboardInfo> _activeLeaderboards;
		private MessageLeaderboardsUpdated _message;
		private bool _syncingInProcess;

		public override void StartUp()
		{
			_message = GameMessenger.Get<MessageLeaderboardsUpdated>();

			_syncingInProcess = false;
			base.StartUp();
		}

		public void SyncIfNeeded(Action onComplete, bool forced)
		{
			DateTime lastSyncTime = Env.play.rules.gameState.PlayerData.LastLeaderboardSync;
			if (_syncingInProcess || Env.serverTime.UtcNow < lastSyncTime.AddMinutes(1))
			{
				// The callback is still invoked when the sync is skipped, so callers always get
				// completion.
				LangUtils.InvokeEvent(onComplete);
				return;
			}
			
			// Because out_date is true, a non-forced call only invokes onComplete.
			bool out_date = true;
			if (forced)
			{
				SyncLeaderboards(onComplete);
			}  
			else if (out_date)
			{
				LangUtils.InvokeEvent(onComplete);
			}
		}

		public List<LeaderboardInfo> GetActiveLeaderboards()
		{
			// This is the stored list itself, which is null until the first UpdateLeaderboards.
			return _activeLeaderboards;
		}

		public override void Update()
		{
			SyncIfNeeded(null, false);
		}

		/// <summary>
		/// Returns the earliest end and skips null entries; ends at 18:00 and 20:00 give 18:00, and
		/// a null, empty or all-null list gives null.
		/// </summary>
		public DateTime? GetFirstEnd()
		{
			if (_activeLeaderboards == null) return null;
			DateTime? end = null;
			foreach (LeaderboardInfo info in _activeLeaderboards)
			{
				if (info == null) continue;
				if (end == null || info.end < end.Value) end = info.end;
			}

			return end;
		}

		public DateTime? GetCurrentEventEndTime()
		{
			return GetFirstEnd();
		}

		public PVPEventRef GetCurrentEvent()
		{
			if (!Env.Online) return null;
			if (!Env.props.Online) return null;
			if (Env.tutorial != null) return null;
		
			string eventName = Env.play.rules.gameState.PlayerData.CurrentEventName;
			if (string.IsNullOrEmpty(eventName)) return null;

			DateTime? endTime = GetCurrentEventEndTime();
			// The event counts as current only until the earliest leaderboard end has passed.
			if (endTime == null || endTime < Env.serverTime.UtcNow) return null;

		
			return Env.play.reference.Get<PVPEventRef>(eventName);
		}

		public void UpdateLeaderboards(List<LeaderboardInfo> activeLeaderboards)
		{
			_activeLeaderboards = activeLeaderboards;
			_message.Send();

			_syncingInProcess = false;
		}

		private void SyncLeaderboards(Action onComplete)
		{
			// The received list is stored and broadcast before the caller's callback runs.
			SyncLeaderboards(delegate(List<LeaderboardInfo> l)
			{
				UpdateLeaderboards(l);
				LangUtils.InvokeEvent(onComplete);
			});
		}

		private void SyncLeaderboards(Action<List<LeaderboardInfo>> onComplete)
		{
			// The flag is set before the request, so SyncIfNeeded returns early until
			// UpdateLeaderboards clears it.
			_syncingInProcess = true;
			Env.play.SyncLeaderboards(onComplete);
		}
	}
}
