/*
 * Chooses and tracks VIP events. A running event is marked by a watchdog item with the event's id,
 * and GetCurrentVIPEvent returns the first watchdog item that resolves to a VIPEventRef. Autorun
 * events become candidates after a given mission; other events qualify through a date window and
 * an optional mission requirement. The best candidate replaces the running event only when its
 * priority is strictly higher. Hard currency spent during the event is summed, and crossing a
 * reward goal queues that reward as pending.
 */
using System;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Plugins.AStats;
using Zenmetor.Plugins.ABTesting;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public static class PlayRulesVIPEvent
	{
		public static VIPEventRef GetCurrentVIPEvent(PlayRules rules)
		{
			VIPEventRef currentVipEvent = null;

			foreach (var watchdogItem in rules.gameState.WatchdogItems)
			{
				var entity = rules.reference.Find<EntityRef>(watchdogItem.Id);
				if (entity is VIPEventRef)
				{
					currentVipEvent = entity as VIPEventRef;
					break;
				}
			}

			return currentVipEvent;
		}

		public static void CheckForVIPEventsForMission(PlayRules rules, MissionRef mission, DateTime now)
		{
			VIPEventRef vipEvent = null;

			foreach (var evt in rules.reference.GetAll<VIPEventRef>())
			{
				if (!evt.autorun) continue;
				if (evt.available_after_mission != mission.id) continue;
				// On equal priority the later event in iteration order wins, since only a strictly
				// higher priority already chosen blocks replacement.
				if (vipEvent != null && vipEvent.priority > evt.priority) continue;
				vipEvent = evt;
			}
			
			TryRunVIPEvent(rules, vipEvent, now);
		}

		public static void RefreshVIPEvent(PlayRules rules)
		{
			var now = Env.serverTime.UtcNow;
			VIPEventRef vipEvent = null;
			foreach (var evt in rules.reference.GetAll<VIPEventRef>())
			{
				if (evt.autorun) continue;
				// Only events whose window from begin to begin plus duration_hours contains now,
				// both ends included, qualify. For example, begin 10:00 with 24 hours qualifies
				// until 10:00 the next day.
				if (evt.begin_date_utc > now || now > evt.begin_date_utc.AddHours(evt.duration_hours)) continue;
				string missionId = evt.available_after_mission;
				if (!String.IsNullOrEmpty(missionId) && !rules.IsMissionCompleted(missionId)) continue;
				if (vipEvent != null && vipEvent.priority > evt.priority) continue;
				vipEvent = evt;
			}
			TryRunVIPEvent(rules, vipEvent, now);
		}

		public static void UpdateVIPEventState(PlayRules rules, int hcSpent)
		{
			var vipEvent = rules.RefreshAndGetCurrentVIPEvent();
			if (vipEvent != null)
			{
				int previousHcSpent = rules.gameState.PlayerData.CurrentVIPEventHCSpent;
				rules.gameState.PlayerData.CurrentVIPEventHCSpent += hcSpent;
				int currentHcSpent = rules.gameState.PlayerData.CurrentVIPEventHCSpent;

				foreach (var reward in vipEvent.rewards)
				{
					// A reward is queued once, when cumulative spend crosses its goal. For
					// example, with goal 100, previous spend 80 and a new spend of 30, the total
					// reaches 110 and the reward is queued; later spends do not queue it again.
					if (previousHcSpent < reward.hc_goal && reward.hc_goal <= currentHcSpent)
					{
						rules.gameState.PlayerData.PendingVIPEventRewards.Add(reward.id);
					}
				}
			}
		}
		
		/// <summary>
		/// The pending id is removed before the reward is granted, so each queued copy is given
		/// only once.
		/// </summary>
		public static bool CheckAndGiveReward(PlayRules rules, string rewardId)
		{
			if (rules.gameState.PlayerData.PendingVIPEventRewards.Contains(rewardId))
			{
				rules.gameState.PlayerData.PendingVIPEventRewards.Remove(rewardId);
				rules.GiveVIPEventReward(rewardId);
				return true;
			}
			
			return false;
		}
		
		public static void GiveReward(PlayRules rules, VIPEventRewardRef reward)
		{
			if (reward != null)
			{
				rules.GiveReward(reward, Env.serverTime.UtcNow);
			}
		}

		static void TryRunVIPEvent(PlayRules rules, VIPEventRef vipEvent, DateTime now)
		{
			if (vipEvent == null)
			{
				return;
			}
			
			var currentVipEvent = GetCurrentVIPEvent(rules);
			
			// A running event is kept unless the new one has higher priority. Replacing it removes
			// the old event's watchdog items and resets the spend counter.
			if (currentVipEvent == null || currentVipEvent.priority < vipEvent.priority)
			{
				if (currentVipEvent != null)
				{
					rules.RemoveWatchdogItems(currentVipEvent.id);
				}
				
				// Autorun events end duration_hours after now; scheduled events end duration_hours
				// after their fixed begin date.
				var begin = vipEvent.autorun ? now : vipEvent.begin_date_utc;
				rules.AddWatchdogItem(vipEvent.id, begin.AddHours(vipEvent.duration_hours));
				rules.gameState.PlayerData.CurrentVIPEventHCSpent = 0;
			}
		}
	}
}
