/*
 * Modal dialog that shows a mission's reward items, runs a caller-supplied action when the player
 * claims them, and then removes itself.
 */
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{ 
    public class MissionRewardDialog : ModalDialogContent
    {
        private const string RESOURCE_PATH = "GUI/Common/Prefabs/MissionRewardDialog";
        private const string PLATE_RESOURCE_PATH = "GUI/Menu/Prefabs/VIPEventRewardPartPlateLarge";

        public EventRewards Reward;

        private System.Action _onClaimTapped;

        /// <summary>
        /// Builds the dialog from its prefab and fills the reward view with the store item ids from
        /// rewardRef, using the large plate prefab. It then stores the callback and registers the
        /// dialog through Init.
        /// </summary>
        public static MissionRewardDialog Create(RewardRef rewardRef, System.Action onClaimTapped)
        {
            MissionRewardDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as MissionRewardDialog;

            dialog.Reward.Init(rewardRef.store_item_ids, false, Utils.Load(PLATE_RESOURCE_PATH) as GameObject);

            dialog._onClaimTapped = onClaimTapped;

            dialog.Init();

            return dialog;
        }

        public void OnClaimTapped()
        {
            // The callback runs before the dialog is torn down.
            LangUtils.InvokeEvent(_onClaimTapped);
            Destroy();
        }
    }
}
