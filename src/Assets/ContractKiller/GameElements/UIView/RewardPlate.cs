/*
 * Instantiates reward plates into successive slots. The ref counter picks the slot from
 * rewardPlatesPositions and is then advanced, so each call fills the next position. The plain
 * plate writes the amount straight into its label. The animated variant delays its child
 * animations by the slot index times AnimationDelayPerReward and counts the label up to the
 * amount.
 */
using System.Collections.Generic;
using Zenmetor.ContractKiller3;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class RewardPlate : MonoBehaviour
    {
        public LabelLocalization rewardAmountLabel;

        public static GameObject CreatePlate(ref int rewardPlates, List<Transform> rewardPlatesPositions, string prefabID, int amount)
        {
            GameObject plateObj = LoadPlate(ref rewardPlates, rewardPlatesPositions, prefabID, amount);
            plateObj.GetComponent<RewardPlate>().rewardAmountLabel.nonLocalizedText = amount.ToString();
            return plateObj;
        }

        public static GameObject LoadPlate(ref int rewardPlates, List<Transform> rewardPlatesPositions, string prefabID, int amount)
        {
            GameObject plateObj = Utils.LoadAndInstantiate(prefabID);
            // rewardPlates must be below the number of positions in the list.
            Utils.PlaceUnder(plateObj, rewardPlatesPositions[rewardPlates]);
            rewardPlates++;

            return plateObj;
        }
    }

    public class RewardPlateAnimated : RewardPlate
    {
        public float AnimationDelayPerReward;

        /// <summary>
        /// new hides the base static method, so this version only runs when it is called through
        /// RewardPlateAnimated.
        /// </summary>
        public static new GameObject CreatePlate(ref int rewardPlates, List<Transform> rewardPlatesPositions, string prefabID, int amount)
        {
            GameObject plateObj = LoadPlate(ref rewardPlates, rewardPlatesPositions, prefabID, amount);

            var plate = plateObj.GetComponent<RewardPlateAnimated>();
            var animations = plate.GetComponentsInChildren<UIAnimation.UIAnimation>();

            float delay = 0;
            foreach (var animation in animations)
            {
                // rewardPlates has already been advanced, so subtracting one gives this plate's
                // slot. For example, slot 2 at 0.3 per reward adds 0.6 seconds.
                delay = animation.delayAfterStart + ((rewardPlates - 1) * plate.AnimationDelayPerReward);
                animation.delayAfterStart = delay;
            }

            // The count-up starts after the last child animation's delay, and immediately if there
            // are no child animations.
            UIAnimationPresets.SetCountAndAnimate(plate.rewardAmountLabel, amount, delay, f => f.ToString("n0"));

            return plateObj;
        }
    }
}
