/*
 * Modal that announces a PVP event reward earned either by rank or by score. The two public
 * creators differ only in the formatted message: the rank passed in, or the reward's own score.
 * Both then go through the shared Create, which fills the reward plates from the reward's store
 * item ids. Claiming waits for the network operation queue to flush before closing and invoking
 * the caller's callback.
 */
using Zenmetor.Localization;
using Zenmetor.SoundManager;
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
public class PVPEventRewardDialog : ModalDialogContent {
  private static readonly string RESOURCE_PATH = "GUI/Common/Prefabs/PVPEventRewardDialog";
  private static readonly string PLATE_RESOURCE_PATH = "GUI/Menu/Prefabs/PVPEventRewardPlateLarge";

  public LabelLocalization Message;
  public EventRewards Rewards;

  private System.Action _onClaimTapped;

  public static PVPEventRewardDialog CreateForRank(Model.PVPEventRewardRef rewardRef, long rank, System.Action onClaimTapped) {
    var message = Strings.GetStringFormat("LID_EARNED_RANK_DIGIT", rank);
    return Create(rewardRef, message, onClaimTapped);
  }

  public static PVPEventRewardDialog CreateForScore(Model.PVPEventRewardRef rewardRef, System.Action onClaimTapped) {
    var message = Strings.GetStringFormat("LID_EARNED_SCORE_DIGIT", rewardRef.score);
    return Create(rewardRef, message, onClaimTapped);
  }

  private static PVPEventRewardDialog Create(Model.PVPEventRewardRef rewardRef, string message, System.Action onClaimTapped) {
    PVPEventRewardDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as PVPEventRewardDialog;
    dialog.Message.nonLocalizedText = message;
    dialog._onClaimTapped = onClaimTapped;
    // The large plate prefab is loaded here and handed to Rewards, which builds one entry per
    // store item id.
    dialog.Rewards.Init(rewardRef.store_item_ids, false, Utils.Load(PLATE_RESOURCE_PATH) as GameObject);
    dialog.Init();
    return dialog;
  }

  /// <summary>
  /// The wait modal blocks input until the queue flush completes. Only after that is the dialog
  /// destroyed and _onClaimTapped invoked, so the caller runs after pending operations are sent.
  /// </summary>
  public void OnClaimTapped() {
    DialogWait.ShowModal();
    Env.netflow.FlushOperationsQueue(() => {
      DialogWait.HideModal();
      Destroy();
      LangUtils.InvokeEvent(_onClaimTapped);
    });
  }
}
}
