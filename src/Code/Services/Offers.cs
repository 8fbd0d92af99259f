/*
 * Wraps limited-time offer lookups and popup bookkeeping kept in PlayerPrefs. A one-time offer
 * popup is shown until OnOneTimeOfferPopupClosed stores OTO_VALUE under its id. The limited-time
 * popup and its analytics event fire once for each offer id. An offer's end time is read from the
 * matching watchdog item.
 */
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Services
{
	public class Offers: Service
	{
	    public LimitedTimeOfferRef GetActiveLimitedTimeOffer()
	    {					
	        return Env.play.GetActiveLimitedTimeOffer();
	    }

        public bool ShouldShowOneTimeOfferPopup(string id)
	    {
	        // The result is true until the close handler has stored the marker under this id.
	        return PlayerPrefs.GetString(id) != OTO_VALUE;
	    }

        public void OnOneTimeOfferPopupClosed(string id)
	    {
	        PlayerPrefs.SetString(id, OTO_VALUE);
	    }

	    public void TryShowLimitedTimeOfferPopup()
		{
			LimitedTimeOfferRef currentLTO = GetActiveLimitedTimeOffer();
			if (currentLTO == null) return;

			if (currentLTO.id != PlayerPrefs.GetString("last_lto_announced"))
			{
				Env.gameAnalytics.ECO__ITEM_RECOMMENDED(currentLTO);
				PlayerPrefs.SetString("last_lto_announced", currentLTO.id);
				LimitedTimeOfferDialog.Create(currentLTO, true);
			}
		}


		public DateTime GetLimitedTimeOfferEndTime(LimitedTimeOfferRef offer)
		{
			PlayRules rules = Env.play.rules;
			// The scan runs from last to first, so the last matching watchdog item decides;
			// DateTime.MinValue is returned when none matches.
			for (int i = rules.gameState.WatchdogItems.Count - 1; i >= 0; i--)
			{
				WatchdogItem watchdogItem = rules.gameState.WatchdogItems[i];
				EntityRef entityRef = rules.reference.Get<EntityRef>(watchdogItem.Id);
				if (entityRef is LimitedTimeOfferRef && entityRef as LimitedTimeOfferRef == offer)
				{
					return watchdogItem.ExpirationTime;
				}
			}
			return DateTime.MinValue;
		}

        private const string OTO_VALUE = "showed";
	}
}
