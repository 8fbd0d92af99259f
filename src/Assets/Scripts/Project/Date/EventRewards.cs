/*
 * Lays out one to three reward tiles by instantiating the given prefab under slot transforms
 * chosen by the item count. Only the group for that count stays active. Any other count returns
 * early and leaves the groups as they were. The tiles take the "single" layout only when there is
 * one item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
    public class EventRewards : MonoBehaviour
    {
        public GameObject OneItem;

        public GameObject TwoItems;
        public Transform ItemOffsetLeftOfTwo;
        public Transform ItemOffsetRightOfTwo;


        public GameObject ThreeItems;
        public Transform ItemOffsetLeftOfThree;
        public Transform ItemOffsetRightOfThree;


        /// <summary>
        /// Item order sets position: with three items, the first goes left, the second under the
        /// ThreeItems root as the centre, and the third goes right.
        /// </summary>
        public void Init(IList<string> itemIds, bool grand, GameObject platePrefab)
        {
            switch (itemIds.Count)
            {
                case 1:
                    CreateRewardPlate(itemIds[0], OneItem.transform, platePrefab, true, grand);
                    break;
                case 2:
                    CreateRewardPlate(itemIds[0], ItemOffsetLeftOfTwo, platePrefab, false, grand);
                    CreateRewardPlate(itemIds[1], ItemOffsetRightOfTwo, platePrefab, false, grand);
                    break;
                case 3:
                    CreateRewardPlate(itemIds[0], ItemOffsetLeftOfThree, platePrefab, false, grand);
                    CreateRewardPlate(itemIds[1], ThreeItems.transform, platePrefab, false, grand);
                    CreateRewardPlate(itemIds[2], ItemOffsetRightOfThree, platePrefab, false, grand);
                    break;
                default:
                    return;
            }

            OneItem.SetActive(itemIds.Count == 1);
            TwoItems.SetActive(itemIds.Count == 2);
            ThreeItems.SetActive(itemIds.Count == 3);
        }

        /// <summary>
        /// The prefab must carry an EventRewardConsumableItemPlate or a subclass. The virtual Init
        /// then runs the subclass behaviour.
        /// </summary>
        private void CreateRewardPlate(string id, Transform parent, GameObject prefab, bool single, bool grand)
        {
            var go = Utils.Instantiate(prefab);
            Utils.PlaceUnderAndApplyLayer(go, parent);
            var plate = go.GetComponent<EventRewardConsumableItemPlate>();
            plate.Init(id, single, grand);
        }
    }
}
