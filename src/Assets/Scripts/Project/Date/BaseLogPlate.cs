/*
 * Fills the shared part of a battle log row: the opponent name, a relative "time ago" label, the
 * win or lose group, and signed point and currency deltas. Subclasses supply their own data to
 * InitCommon and can change the row height that BattleLogPage uses to stack the rows.
 */
using Zenmetor.ContractKiller3.Graphics;
using UnityEngine;
using System;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public abstract class BaseLogPlate : MonoBehaviour
    {
        public LabelLocalization Name;
        public LabelLocalization TimeSince;
        public GameObject WinGroup;
        public GameObject LoseGroup;

        public LabelLocalization VP;
        public LabelLocalization TC;
        
        /// <summary>
        /// Height in layout units before scaling. RepositionLogPlates multiplies it by the row's
        /// local Y scale.
        /// </summary>
        public virtual float GetHeight()
        {
            return 80;
        }

        /// <summary>
        /// Truncates toward negative infinity, so 1.9 hours becomes 1 and the label shows whole
        /// elapsed units.
        /// </summary>
        private int FloorToInt(double value)
        {
            return Convert.ToInt32(Math.Floor(value));
        }

        /// <summary>
        /// Picks the largest unit whose total is strictly greater than one. For example, 30 hours
        /// gives TotalDays 1.25, which shows "1" with the days key. Exactly 24 hours gives
        /// TotalDays 1, which is not greater than 1, so it shows "24" with the hours key. Both
        /// times are compared as server UTC, which is why callers pass createDate already converted
        /// to universal time.
        /// </summary>
        protected void InitCommon(string name, DateTime createDate, bool hasWon, int vp, int tc, UIScrollView scrollView)
        {
            Name.nonLocalizedText = name;
            TimeSpan timeSinceSpan = Env.serverTime.UtcNow - createDate;
            if (timeSinceSpan.TotalDays > 1)
                TimeSince.nonLocalizedText = Zenmetor.Localization.Strings.GetStringFormat("LID_DAYS_AGO", FloorToInt(timeSinceSpan.TotalDays));
            else if (timeSinceSpan.TotalHours > 1)
                TimeSince.nonLocalizedText = Zenmetor.Localization.Strings.GetStringFormat("LID_HOURS_AGO", FloorToInt(timeSinceSpan.TotalHours));
            else if (timeSinceSpan.TotalMinutes > 1)
                TimeSince.nonLocalizedText = Zenmetor.Localization.Strings.GetStringFormat("LID_MIN_AGO", FloorToInt(timeSinceSpan.TotalMinutes));
            else
                TimeSince.nonLocalizedText = Zenmetor.Localization.Strings.GetStringFormat("LID_SEC_AGO", FloorToInt(timeSinceSpan.TotalSeconds));

            WinGroup.SetActive(hasWon);
            LoseGroup.SetActive(!hasWon);

            // The sections of the custom format are positive;negative;zero, so 5 gives "+5", -3
            // gives "- 3" and 0 gives "0".
            VP.nonLocalizedText    = vp.ToString("+#;- #;0");
            // This works like the VP format but adds digit grouping: 12345 gives "+12,345" and
            // -1500 gives "- 1,500". The separator follows the current culture.
            TC.nonLocalizedText    = tc.ToString("+##,###;- ##,###;0");

            // The prefab must carry a UIDragScrollView, so that dragging the row scrolls the
            // shared list.
            GetComponent<UIDragScrollView>().scrollView = scrollView;
        }
    }
}
