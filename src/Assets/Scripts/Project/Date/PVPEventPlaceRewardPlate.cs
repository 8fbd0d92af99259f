/*
 * Shows the rank or rank range that a PVP event reward applies to, and hooks the row into the
 * shared scroll view. When the two places are equal, the single-rank format is used. The
 * GameObject is renamed to a fixed name.
 */
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public abstract class PVPEventPlaceRewardPlate : MonoBehaviour
    {
        public LabelLocalization Places;

        public void Init(long placeFrom, long placeTo, UIScrollView scrollView)
        {
            if (placeFrom == placeTo)
            {
                Places.nonLocalizedText = Strings.GetStringFormat("LID_RANK_DIGIT", placeFrom);
            }
            else
            {
                Places.nonLocalizedText = Strings.GetStringFormat("LID_RANK_DIGITS", placeFrom, placeTo);
            }
            // The prefab must carry a UIDragScrollView.
            GetComponent<UIDragScrollView>().scrollView = scrollView;
            this.name = "PVPEventPlaceRewardPlate";
        }
    }
}
