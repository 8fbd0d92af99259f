using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.AssetBundles;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Services
{
	// The game's analytics: every event is kept in a list (there is no analytics server here).
	public class GameAnalytics : Service
	{
		public class Event
		{
			public readonly string name;
			public readonly object[] args;
			public readonly DateTime time;

			public Event(string name, object[] args)
			{
				this.name = name;
				this.args = args;
				time = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return name + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
			}
		}

		private readonly List<Event> _events = new List<Event>();
		private bool _enabled = true;
		private string _playerId;

		public readonly TutorialAnalytics tutorial;

		public GameAnalytics()
		{
			tutorial = new TutorialAnalytics(this);
		}

		public List<Event> events
		{
			get { return _events; }
		}

		public void Track(string name, params object[] args)
		{
			if (!_enabled)
				return;
			Event e = new Event(name, args);
			_events.Add(e);
			Debug.Log("[Analytics] " + e);
		}

		public void UpdateAnalyticState(DCPGetEnvironment.Result result)
		{
			DCPGetEnvironment.Result.EnvironmentState env = result.environmentState;
			_enabled = env == null || string.IsNullOrEmpty(env.zenmetorAnalyticEnabled) || env.zenmetorAnalyticEnabled.ToLowerInvariant() != "false";
		}

		public void AssignPlaystate(GameState gameState)
		{
			_playerId = gameState.nickname;
			Track("SESSION_START", _playerId);
		}

		public void BUNDLES_START(string url) { Track("BUNDLES_START", url); }
		public void BUNDLES_END(DateTime startTime, IndexInfo indexInfo) { Track("BUNDLES_END", (DateTime.UtcNow - startTime).TotalSeconds, indexInfo != null ? indexInfo.ContentHash : null); }

		public void PROG__LEVEL_UP(int level) { Track("PROG__LEVEL_UP", level); }
		public void PROG__MATCH_MAKING(bool fromBattleLog) { Track("PROG__MATCH_MAKING", fromBattleLog); }
		public void PROG__MATCH_MAKING_FAIL(Analytics.Calculator.FindOpponentFailReason reason) { Track("PROG__MATCH_MAKING_FAIL", reason); }
		public void PROG__MISSION_STARTED() { Track("PROG__MISSION_STARTED"); }
		public void PROG__MISSION_STARTED__PVP(int opponentVP) { Track("PROG__MISSION_STARTED__PVP", opponentVP); }
		public void PROG__MISSION_ENDED(bool win, bool pvp) { Track("PROG__MISSION_ENDED", win, pvp); }
		public void NAV__NAVIGATION(string screen)
		{
			Track("NAV__NAVIGATION", Analytics.Calculator.originNavigation, screen);
			Analytics.Calculator.originNavigation = screen;
		}

		public void ECO__ITEM_SOURCE(object item) { Track("ECO__ITEM_SOURCE", item); }
		public void ECO__ITEM_RECOMMENDED(object item) { Track("ECO__ITEM_RECOMMENDED", item); }
		public void ECO__ITEM_RECOMMENDED_CLICKED(object item) { Track("ECO__ITEM_RECOMMENDED_CLICKED", item); }
		public void ECO__CURRENCY_SINK(int amount, CountableItem.Type currency, params object[] context) { Track("ECO__CURRENCY_SINK", Concat(amount, currency, context)); }
		public void ECO__CURRENCY_ACQUIRED(int amount, CountableItem.Type currency, CurrencySource source, params object[] context) { Track("ECO__CURRENCY_ACQUIRED", Concat(amount, currency, source, context)); }

		public void CUSTOM__MBOX_CONTENT(string itemId) { Track("CUSTOM__MBOX_CONTENT", itemId); }
		public void CUSTOM__DROP_CONTENT(string itemId, string contentId) { Track("CUSTOM__DROP_CONTENT", itemId, contentId); }
		public void AD__AD_CONVERSION(object reward) { Track("AD__AD_CONVERSION", reward); }

		public void IAPS__ADD_CURRENCY_BTN_CLICKED(Analytics.IAPContext context) { Track("IAPS__ADD_CURRENCY_BTN_CLICKED", context); }
		public void IAPS__PURCHASE_CLICKED(Analytics.IAPContext context) { Track("IAPS__PURCHASE_CLICKED", context); }
		public void IAPS__PURCHASE_CANCELED(Analytics.IAPContext context) { Track("IAPS__PURCHASE_CANCELED", context); }
		public void IAPS__PURCHASE_FAILED(Analytics.IAPContext context) { Track("IAPS__PURCHASE_FAILED", context); }
		public void IAPS__PURCHASE_SUCCESSFUL(Analytics.IAPContext context) { Track("IAPS__PURCHASE_SUCCESSFUL", context); }
		public void TrackRevenue(Analytics.IAPContext context) { Track("REVENUE", context); }

		private static object[] Concat(params object[] items)
		{
			List<object> result = new List<object>();
			foreach (object item in items)
			{
				object[] list = item as object[];
				if (list != null)
					result.AddRange(list);
				else
					result.Add(item);
			}
			return result.ToArray();
		}
	}
}
