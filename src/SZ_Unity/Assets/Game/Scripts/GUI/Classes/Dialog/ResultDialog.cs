/*
 * End-of-match result screen for both PVE missions and PVP duels. Each creator sets the title and
 * objective panels, plays a win or loss stinger, builds the reward plates in order, and labels the
 * leave button before Init. Tapping next starts a chain of steps. An item reward dialog appears
 * first if the PVE reward has store items. The brag step follows, and finally the network queue is
 * flushed before the dialog is destroyed, the caller's callback runs, and the stinger is stopped.
 * _pveReward and _sound are the state carried across that chain; _pveReward stays null for duels,
 * so duels skip the item reward step.
 */
using System;
using System.Collections.Generic;
using Zenmetor.Localization;
using Zenmetor.SoundManager;
using Zenmetor.UIAnimation;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3 {
public class ResultDialog : ModalDialogContent {
  private static readonly string RESOURCE_PATH = "GUI/Common/Prefabs/ResultDialog";

  public UnityEngine.Transform ClaimButton;
  public LabelLocalization Title;
  public UnityEngine.GameObject ResultWin;
  public UnityEngine.GameObject ResultLose;
  public UnityEngine.GameObject RegularObjective;
  public LabelLocalization ObjectiveLabel;
  public UnityEngine.GameObject KillAllObjective;
  public LabelLocalization ValueKilled;
  public UnityEngine.GameObject PlantBombObjective;
  public LabelLocalization BombsPlanted;
  public UnityEngine.GameObject DestroyObjective;
  public LabelLocalization ValueDestroyed;
  public UnityEngine.GameObject EliminateObjective;
  public LabelLocalization Name;
  public UnityEngine.Transform IconParent;
  public UnityEngine.GameObject PVPIcon;
  public UnityEngine.GameObject Eliminated;
  public UnityEngine.GameObject NotEliminated;
  public LabelLocalization LeaveLabel;
  public BragInput BragInput;

  /// <summary>
  /// Slots for the reward plates, filled in creation order through the shared rewardIndex.
  /// </summary>
  public List<UnityEngine.Transform> RewardPlatePositions = new System.Collections.Generic.List<UnityEngine.Transform>();

  private System.Action _onNextTapped;
  private Model.RewardRef _pveReward;
  /// <summary>
  /// Kept so the stinger can be stopped and disposed once the last dialog in the chain closes.
  /// </summary>
  private ISoundEffectInstance _sound;

  public static ResultDialog CreateFromMission(bool win, Model.RewardRef reward, System.Action onNextTapped) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as ResultDialog;
    // The mission is taken from the game state's last played mission id, not passed in by the
    // caller.
    var mission = Env.play.reference.Get<Model.MissionRef>(Env.play.rules.gameState.LastPlayedMissionID);
    dialog.SetPVEResult(win, mission);
    dialog.PlaySoundStinger(win);
    // Intel is passed only on a win. A loss passes 0, so SetPVERewards skips the intel plate.
    dialog.SetPVERewards(reward, win ? mission.intel : 0);
    dialog.SetupButtons(win);
    dialog.SetupBragInput(false);
    dialog._onNextTapped = onNextTapped;
    dialog.Init();
    return dialog;
  }
  public static ResultDialog CreateFromDuel(RewardData reward, System.Action onNextTapped) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as ResultDialog;
    // Duels always use the eliminate layout with the opponent's name, and the outcome comes from
    // RewardData.Win.
    dialog.SetPVPResult(reward.Win);
    dialog.PlaySoundStinger(reward.Win);
    dialog.SetPVPRewards(reward);
    dialog.SetupButtons(reward.Win);
    dialog.SetupBragInput(false);
    dialog._onNextTapped = onNextTapped;
    dialog.Init();
    return dialog;
  }

  private void SetPVEResult(bool win, Model.MissionRef mission) {
    Title.nonLocalizedText = win ? Strings.GetString("LID_VICTORY") : Strings.GetString("LID_DEFEAT");
    ResultWin.SetActive(win);
    ResultLose.SetActive(!win);
    bool isEliminateObjective = false;
    // Each objective case casts the running objective controller's objective to the matching type,
    // so the mission's objective type and the live objective have to agree.
    switch (mission.objective)
    {
      case Model.ObjectiveType.KillAll:
        ObjectiveKillAll objectiveKillAll = GameplayController.ObjectiveController.Objective as ObjectiveKillAll;
        int killed = objectiveKillAll.EnemiesKilled;
        UIAnimationPresets.SetCountAndAnimate(ValueKilled, killed, 1.8f);
        ObjectiveLabel.nonLocalizedText = LocalizationHelper.ToLocalizedStringResultMessage(mission.objective);
        break;
      case Model.ObjectiveType.PlantBomb:
        ObjectivePlantBomb objectivePlantBomb = GameplayController.ObjectiveController.Objective as ObjectivePlantBomb;
        int planted = objectivePlantBomb.BombsPlanted;
        UIAnimationPresets.SetCountAndAnimate(BombsPlanted, planted, 1.8f);
        ObjectiveLabel.nonLocalizedText = string.Format(LocalizationHelper.ToLocalizedStringResultMessage(mission.objective), planted);
        break;
      case Model.ObjectiveType.DestroyObject:
        ObjectiveDestroyObject objectiveDestroyObject = GameplayController.ObjectiveController.Objective as ObjectiveDestroyObject;
        // Example: an ObjectsDestroyedPrice of 1234.7 floors to 1234, and the "n0" format then
        // adds culture-dependent group separators, such as "1,234".
        int destroyed = UnityEngine.Mathf.FloorToInt(objectiveDestroyObject.ObjectsDestroyedPrice);
        UIAnimationPresets.SetCountAndAnimate(ValueDestroyed, destroyed, 1.8f, f => (f).ToString("n0"));
        ObjectiveLabel.nonLocalizedText = string.Format(LocalizationHelper.ToLocalizedStringResultMessage(mission.objective), destroyed.ToString("n0"));
        break;
      // All five boss variants share one layout: the boss name, the eliminated or not-eliminated
      // marker chosen by the result, and a result icon placed under IconParent.
      case Model.ObjectiveType.KillBoss:
      case Model.ObjectiveType.KillBossOnly:
      case Model.ObjectiveType.KillMinionsThenBoss:
      case Model.ObjectiveType.KillBossThenMinions:
      case Model.ObjectiveType.KillBossWithHeadshot:
        isEliminateObjective = true;
        Name.nonLocalizedText = Strings.GetString(mission.lid_boss_name);
        Eliminated.SetActive(win);
        NotEliminated.SetActive(!win);
        UnityEngine.GameObject icon = Utils.LoadAndInstantiate(mission.icon_prefab_path_result);
        Utils.PlaceUnder(icon, IconParent);
        UIWidget widget = icon.GetComponentInChildren<UIWidget>();
        widget.width = UnityEngine.Mathf.RoundToInt(widget.width);
        widget.height = UnityEngine.Mathf.RoundToInt(widget.height);
        ObjectiveLabel.nonLocalizedText = string.Format(LocalizationHelper.ToLocalizedStringResultMessage(mission.objective), Strings.GetString(mission.lid_boss_name));
        break;
      default:
        ObjectiveLabel.nonLocalizedText = LocalizationHelper.ToLocalizedStringResultMessage(mission.objective);
        break;
    }
    // The panel flags are set after the switch from the objective type alone. KillAll, PlantBomb
    // and DestroyObject each enable their own counter panel inside the regular layout, while boss
    // objectives use the eliminate layout.
    RegularObjective.SetActive(!isEliminateObjective);
    EliminateObjective.SetActive(isEliminateObjective);
    KillAllObjective.SetActive(mission.objective == Model.ObjectiveType.KillAll);
    PlantBombObjective.SetActive(mission.objective == Model.ObjectiveType.PlantBomb);
    DestroyObjective.SetActive(mission.objective == Model.ObjectiveType.DestroyObject);
    PVPIcon.SetActive(false);
  }

  private void SetPVPResult(bool win) {
    Title.nonLocalizedText = win ? Strings.GetString("LID_VICTORY") : Strings.GetString("LID_DEFEAT");
    ResultWin.SetActive(win);
    ResultLose.SetActive(!win);
    Name.nonLocalizedText = Env.staticData.OpponentName;
    Eliminated.SetActive(win);
    NotEliminated.SetActive(!win);
    PVPIcon.SetActive(true);
    RegularObjective.SetActive(false);
    EliminateObjective.SetActive(true);
  }

  private void SetPVERewards(Model.RewardRef reward, int missionIntel) {
    _pveReward = reward;
    int rewardIndex = 0;
    // rewardIndex is passed by ref through every CreatePlate call, so plate order follows call
    // order: intel, currency, then XP last.
    if (missionIntel > 0) {
      RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/IntelResultRewardPlate", missionIntel);
    }
    // The soft currency plate appears when sc is positive, or when neither hc nor tc is set, so a
    // currency plate always shows. Example: sc=0, hc=0, tc=0 shows an SC plate with 0; sc=0, hc=5
    // shows only the HC plate.
    bool isDefaultCurrency = _pveReward.sc > 0 || (_pveReward.hc == 0 && _pveReward.tc == 0);
    if (isDefaultCurrency) {
      RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/SCResultRewardPlate", _pveReward.sc);
    }
    if (_pveReward.hc > 0)
      RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/HCResultRewardPlate", _pveReward.hc);
    if (_pveReward.tc > 0)
      RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/TCResultRewardPlate", _pveReward.tc);
    // The XP plate is added unconditionally, even when xp is 0.
    RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/XPResultRewardPlate", _pveReward.xp);
  }

  private void SetPVPRewards(RewardData reward) {
    int rewardIndex = 0;
    // Vault and supply amounts are summed into one plate. For example, 30 and 20 show as 50.
    RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/TCResultRewardPlate", reward.ThirdCurrencyVault + reward.ThirdCurrencySupply);
    RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/VPResultRewardPlate", reward.VictoryPoints);
    // The AP plate is added only while the player has a non-empty current event name.
    bool isEventActive = !string.IsNullOrEmpty(Env.play.rules.gameState.PlayerData.CurrentEventName);
    if (isEventActive) {
      RewardPlateAnimated.CreatePlate(ref rewardIndex, RewardPlatePositions, "GUI/Menu/Prefabs/APResultRewardPlate", reward.AP);
    }
  }

  private void SetupButtons(bool win) {
    LeaveLabel.nonLocalizedText = win ? Strings.GetString("LID_CLAIM") : Strings.GetString("LID_LEAVE");
  }

  private void PlaySoundStinger(bool win) {
    // The stinger key is looked up through the reference data by result. The sound system of type
    // Sound is then paused for 0.5.
    _sound = SoundManager.SoundManager.Instance.GetEffectInstance(Model.RefUtils.GetString(Env.play.reference, win ? "sting_mission_success" : "sting_mission_failure"));
    _sound.Play();
    SoundManager.SoundManager.Instance.PauseSoundSystem(0.5f, AudioType.Sound);
  }
  private void SetupBragInput(bool bragEnabled) {
    BragInput.SetupBragInput(bragEnabled);
  }

  public override void Show() {
    base.Show();
  }

  public void OnNextTapped() {
    ShowRewardsIfNeeded();
  }

  /// <summary>
  /// A PVE reward with store item ids opens MissionRewardDialog first, and that dialog continues to
  /// ShowBragIfNeeded when it finishes. Otherwise the chain goes straight to the brag step.
  /// </summary>
  private void ShowRewardsIfNeeded() {
    if (_pveReward != null && _pveReward.store_item_ids.Count > 0)
    {
      MissionRewardDialog.Create(_pveReward, ShowBragIfNeeded);
    }
    else
    {
      ShowBragIfNeeded();
    }
  }

  /// <summary>
  /// With bragging enabled, a selection the player already made is submitted directly; otherwise
  /// BragInputDialog is opened to collect one. Every path ends in OnLastDialogClosed.
  /// </summary>
  private void ShowBragIfNeeded() {
    if (BragInput.IsEnabled)
    {
      if (BragInput.WasSelected)
      {
        BragInput.Submit();
        OnLastDialogClosed();
      }
      else
      {
        BragInputDialog.Create(OnLastDialogClosed);
      }
    }
    else
    {
      OnLastDialogClosed();
    }
  }

  private void OnLastDialogClosed() {
    DialogWait.ShowModal();
    // Destroy and _onNextTapped wait until the queue flush completes. The stinger is released
    // last, and the null check keeps this cleanup from running twice on the same instance.
    Env.netflow.FlushOperationsQueue(() => {
        DialogWait.HideModal();
        Destroy();
        LangUtils.InvokeEvent(_onNextTapped);
        if (_sound != null) {
          _sound.Stop();
          _sound.Dispose();
          _sound = null;
        }
      });
  }

  public void OnRestartTapped() {
  }
}
}
