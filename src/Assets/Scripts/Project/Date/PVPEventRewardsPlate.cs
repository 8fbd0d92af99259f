/*
 * Extends the place label row with the reward tiles for that range. It calls the base Init first
 * and then lays out the items using a tile prefab loaded from resources.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class PVPEventRewardsPlate : PVPEventPlaceRewardPlate
    {
        private const string PLATE_RESOURCE_PATH =
            "GUI/Menu/Prefabs/PVPEventRewardPlate";

        public EventRewards PVPEventRewards;

        public void Init(List<string> itemIds, long placeFrom, long placeTo, UIScrollView scrollView)
        {
            this.Init(placeFrom, placeTo, scrollView);
            // The tiles are always the non-grand variant. The loaded resource must be a GameObject
            // whose plate component is an EventRewardConsumableItemPlate.
            this.PVPEventRewards.Init(itemIds, false, Utils.Load(PLATE_RESOURCE_PATH) as GameObject);
        }
    }
}
