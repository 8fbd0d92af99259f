/*
 * Shows or hides an event indicator depending on whether a current PvP event exists. While the
 * indicator is active, it updates a countdown to the event's end once per second. OnEnable resets
 * the one-second throttle and refreshes right away, so the indicator is correct as soon as it
 * appears.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
    public class PVPEventButtonInfo : MonoBehaviour
    {
        public GameObject EventState;
        public LabelLocalization TimerLabel;
        
        DoRarely _timerDoRarely = new DoRarely();

        void OnEnable()
        {
            _timerDoRarely.Reset();
            Refresh();
        }

        void Update()
        {
            if(EventState.activeSelf && _timerDoRarely.DoEvery(1f))
            {
                DateTime? eventEnd = Env.leaderboards.GetCurrentEventEndTime();
                DateTime currentTime = Env.serverTime.UtcNow;
                
                // If the end time is unknown or already passed, the code asks again whether an
                // event is current instead of showing a negative countdown.
                if( !eventEnd.HasValue || currentTime > eventEnd.Value )
                {
                    Refresh();
                }
                else
                {
                    TimeSpan t = eventEnd.Value - currentTime;
                    // Days are folded into the hour field, so 1 day 2 h 3 m 4 s shows as
                    // "26:03:04".
                    TimerLabel.nonLocalizedText = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours + t.Days * 24, t.Minutes, t.Seconds);
                }
            }
        }

        void Refresh()
        {
            PVPEventRef currentEvent = Env.leaderboards != null ? Env.leaderboards.GetCurrentEvent() : null;
            EventState.SetActive( currentEvent != null );
        }
    }
}
