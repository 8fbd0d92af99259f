/*
 * Fills the campaign map's mission briefing side panel and starts the mission when play is
 * pressed. Init stores the mission and picks the regular or trial layout. It builds all texts from
 * one objective parameter chosen by objective type, then spawns the briefing icon, the two weapon
 * plates and the reward plates, and starts text animations if the quality level allows. For trial
 * missions, ShowTrialBriefing locks the play button until the trial weapon's asset pack is up to
 * date. OnPlayButton may first show a dialog about a third-currency reward overflowing the vault,
 * and only Fight actually starts the mission.
 */
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using UnityEngine;
using UIAnimationShaderDistortionTextureLabel = Zenmetor.UIAnimation.UIAnimationShaderDistortionTextureLabel;

namespace Zenmetor.ContractKiller3
{

    public class CampaignScreenSidePanelBriefing : CampaignScreenSidePanel
    {
        /// <summary>
        /// Resource path handed to the base Create, which loads this panel from that prefab.
        /// </summary>
        const string PREFAB_PATH = "GUI/Menu/Prefabs/Map/CampaignScreenSidePanelBriefing";

        public UIWidget Background;
        public UIPositionsSwitcher PositionSwitcher;
        public LabelLocalization MissionDescriptionTitleRegular;
        public LabelLocalization MissionDescriptionTitleTrial;
        public LabelLocalization MissionDescriptionTextRegular;
        public LabelLocalization MissionDescriptionTextTrial;
        public UISprite MissionLine;
        public Transform ObjectiveIconOffset;
        public LabelLocalization MissionObjectivePrimary;
        public LabelLocalization MissionObjectiveSecondary;
        public GameObject WeaponPlatePrefab;
        public GameObject WeaponPlateEmptyPrefab;
        public Transform LeftWeaponParent;
        public Transform RightWeaponParent;
        public WidgetsCenterer RewardsCenterer;
        public LabelLocalization WeaponPower;
        public StoreItemIcon StoreIcon;
        public ItemStarsPlate StarsPlate;
        public DLCDownloadManager DownloadManager;
        /// <summary>
        /// Reward slots filled in order by RewardPlate.CreatePlate; Init clears their children
        /// before filling them again.
        /// </summary>
        public List<Transform> RewardPlatesPositions = new List<Transform>();

        public GameObject RegularGroup;
        public GameObject TrialGroup;

        private MissionRef _mission;
        /// <summary>
        /// Set by Fight and reset by Init; while true, OnPlayButton returns at once, so repeated
        /// presses on one briefing start at most one mission.
        /// </summary>
        private bool _missionStarted;
        private bool _cheatMission;
        private GameObject _weaponIcon;
        /// <summary>
        /// Plates currently shown in the left and right weapon slots, kept so that InitWeapon can
        /// destroy the old plate before making a new one.
        /// </summary>
        private GameObject _leftWeaponPlate;
        private GameObject _rightWeaponPlate;

        public static CampaignScreenSidePanel Create(PVECampaignScreen parentScreen)
        {
            return CampaignScreenSidePanel.Create(parentScreen, PREFAB_PATH);
        }

        public override Vector2 GetSize()
        {
            return Background.localSize;
        }

        /// <summary>
        /// Shows the trial weapon's power, store icon, stars and name, and passes this same method
        /// to DownloadManager.Init as its first argument together with the weapon's pack id and
        /// icon pack id.
        /// </summary>
        void ShowTrialBriefing()
        {
            var weapon = Env.play.reference.Get<PlayerWeaponRef>(_mission.weapon_trial_item.Get_item_id());
            WeaponPower.nonLocalizedText = weapon.power.ToString();

            DownloadManager.Init(ShowTrialBriefing, weapon.pack_id, _mission.weapon_trial_item.icon_pack_id);
            // True only when the pack status is UpToDate; otherwise the trial description and
            // store icon are hidden and play is locked.
            var downloaded = DownloadManager.GetStatus() == DLC.AssetBundlePack.Status.UpToDate;

            MissionDescriptionTextTrial.gameObject.SetActive(downloaded);
            StoreIcon.Init(Env.play.GetStoreItemFor(weapon));
            StoreIcon.gameObject.SetActive(downloaded);
            StarsPlate.SetCount(weapon);
            MissionDescriptionTitleTrial.nonLocalizedText = Strings.GetString(_mission.weapon_trial_item.Get_lid());

            ScreensManager.Instance.BottomBoard.SetPlayButtonLock(!downloaded);
        }

        public override void Init(MissionRef mission, bool cheat)
        {
            _mission = mission;
            _missionStarted = false;
            _cheatMission = cheat;

            // Trial missions use switcher position 1 and the trial group; every other mission type
            // uses position 0 and the regular group.
            var isTrial = _mission.mission_type == MissionType.trial;
            PositionSwitcher.SetPositionNumber(isTrial ? 1 : 0);

            // Objective types not listed in the switch leave this empty, so the format calls below
            // receive an empty argument.
            string objectiveParameter = string.Empty;
            switch (_mission.objective)
            {
                case ObjectiveType.KillBoss:
                case ObjectiveType.KillBossOnly:
                case ObjectiveType.KillMinionsThenBoss:
                case ObjectiveType.KillBossThenMinions:
                case ObjectiveType.KillBossWithHeadshot:
                    objectiveParameter = Strings.GetString(_mission.lid_boss_name);
                    break;
                case ObjectiveType.DestroyObject:
                    objectiveParameter = ObjectiveDestroyObject.GetSeparatedPrice(_mission.objective_parameter);
                    break;
                case ObjectiveType.PlantBomb:
                    // PlantBomb uses the integer in objective_parameter, or 0 when it is null or
                    // empty; for example "3" becomes "3". int.Parse throws on text that is not a
                    // number.
                    objectiveParameter = string.Empty + (string.IsNullOrEmpty(_mission.objective_parameter)
                                                             ? 0
                                                             : int.Parse(_mission.objective_parameter));
                    break;
            }

            // The same parameter feeds the regular title, both description labels and both
            // objective lines.
            MissionDescriptionTitleRegular.nonLocalizedText = Strings.GetStringFormat(mission.lid_name, objectiveParameter);

            var missionDescription = Strings.GetStringFormat(mission.lid_description_full, objectiveParameter);
            MissionDescriptionTextRegular.nonLocalizedText = missionDescription;
            MissionDescriptionTextTrial.nonLocalizedText = missionDescription;

            // Old icons are removed first so that a repeated Init does not stack them. A new icon
            // is spawned only for non-trial missions with a non-empty prefab path.
            ObjectiveIconOffset.DestroyChilds();
            var briefingIconPrefabPath = _mission.icon_prefab_path_briefing;
            if (!string.IsNullOrEmpty(briefingIconPrefabPath) && !isTrial)
            {
                GameObject icon = Utils.LoadAndInstantiate(briefingIconPrefabPath);
                icon.PlaceUnder(ObjectiveIconOffset);
            }

            MissionObjectivePrimary.nonLocalizedText = string.Format(mission.objective.ToLocalizedStringBriefing1(), objectiveParameter);
            MissionObjectiveSecondary.nonLocalizedText = string.Format(mission.objective.ToLocalizedStringBriefing2(), objectiveParameter);

            // Trial missions lock play depending on the download; regular missions always unlock
            // it, because other side panels leave it locked.
            if (isTrial)
                ShowTrialBriefing();
            else
                ScreensManager.Instance.BottomBoard.SetPlayButtonLock(false);

            RegularGroup.SetActive(!isTrial);
            TrialGroup.SetActive(isTrial);

            InitWeapons();

            // rewardPlateIndex is advanced by ref, so plates fill consecutive slots in the order
            // XP, SC, TC, HC, intel; a reward with only xp and tc puts XP in slot 0 and TC in slot
            // 1.
            RewardPlatesPositions.ForEach(t => t.DestroyChilds());
            var rewardPlateIndex = 0;
            var reward = Env.play.reference.Find<RewardRef>(mission.reward_id_win);
            if (reward != null && reward.xp > 0)
                RewardPlate.CreatePlate(ref rewardPlateIndex, RewardPlatesPositions, "GUI/Menu/Prefabs/XPRewardPlate", reward.xp);
            if (reward != null && reward.sc > 0)
                RewardPlate.CreatePlate(ref rewardPlateIndex, RewardPlatesPositions, "GUI/Menu/Prefabs/SCRewardPlate", reward.sc);
            if (reward != null && reward.tc > 0)
                RewardPlate.CreatePlate(ref rewardPlateIndex, RewardPlatesPositions, "GUI/Menu/Prefabs/TCRewardPlate", reward.tc);
            if (reward != null && reward.hc > 0)
                RewardPlate.CreatePlate(ref rewardPlateIndex, RewardPlatesPositions, "GUI/Menu/Prefabs/HCRewardPlate", reward.hc);

            // Intel comes from the mission itself, so its plate appears even when no reward is
            // found.
            if (mission.intel > 0)
                RewardPlate.CreatePlate(ref rewardPlateIndex, RewardPlatesPositions, "GUI/Menu/Prefabs/IntelRewardPlate", mission.intel);            

            // Centering runs after every plate has been created, so it takes all of them into
            // account.
            RewardsCenterer.Center();

            // Animations run only when uiAnimationsLod is above 0; AddMissingComponent reuses an
            // existing component, so repeated Inits do not add duplicates.
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                MissionDescriptionTitleRegular.gameObject.AddMissingComponent<UIAnimationTypingTextWithSticking>().Setup(0.4f, 0.2f, 0.5f).Pause().Play();
                MissionDescriptionTitleTrial.gameObject.AddMissingComponent<UIAnimationTypingTextWithSticking>().Setup(0.4f, 0.2f, 0.5f).Pause().Play();
                MissionDescriptionTextRegular.gameObject.AddMissingComponent<UIAnimationTypingText>().Setup(0.7f).Pause().Play();
                MissionDescriptionTextTrial.gameObject.AddMissingComponent<UIAnimationTypingText>().Setup(0.7f).Pause().Play();
                MissionLine.gameObject.AddMissingComponent<UIAnimationScaleAbsolute>().Setup(new Vector2(0.1f, 1), Vector2.one, 0.3f).ForcePlay();
                UIAnimationPresets.SetupPresetSmallBlink(MissionObjectivePrimary.gameObject.AddMissingComponent<UIAnimationShaderDistortionTextureLabel>()).Setup(1).ForcePlay();
                UIAnimationPresets.SetupPresetSmallBlink(MissionObjectiveSecondary.gameObject.AddMissingComponent<UIAnimationShaderDistortionTextureLabel>()).Setup(1.2f).ForcePlay();
            }
        }

        public override void OnPlayButton()
        {
            if (_missionStarted)
                return;

            var reward = Env.play.reference.Find<RewardRef>(_mission.reward_id_win);

            var rules = Env.play.rules;
            // Free vault room: the initial vault cap parameter minus the third currency already
            // held; for example, a cap of 1000 with 800 held leaves 200.
            var vaultCapacity = rules.GetInitBaseParameter(BaseUpgradeRef.Type.vault_cap) - rules.gameState.Inventory.ThirdCurrency;

            var allUpgradesCompleted = Env.play.AreAllUpgradesCompleted<BaseUpgradeRef>();

            // Warns when the reward has third currency, not all base upgrades are done, and the
            // vault is full or the reward is larger than the free room by more than the configured
            // percent. With 200 free and 20 percent, the limit ratio is 1.2; a tc of 300 gives 1.5
            // and shows the dialog. The vaultCapacity <= 0 check comes first, so the division
            // never sees zero.
            if (reward != null && reward.tc > 0 && !allUpgradesCompleted && (vaultCapacity <= 0 || (float)reward.tc / vaultCapacity > 1f + rules.reference.GetInt("tc_reward_overwhelm_percent_to_warn") * 0.01f))
            {
                // The upgrade choice opens UpgradesScreen for the equipped base; the attack choice
                // calls Fight.
                System.Action callbackStorageUpgrade = () => ScreensManager.Instance.SwitchTo<UpgradesScreen>(s => (s as UpgradesScreen).Init(Env.play.GetEquippedBaseDescriptor()));
                GirlStandardDialog.Create(Strings.GetString("LID_TC_OVERWHELM_TITLE"), Strings.GetString("LID_TC_OVERWHELM_TEXT"), 
                    Strings.GetString("LID_TC_OVERWHELM_ATTACK"), Fight, Strings.GetString("LID_TC_OVERWHELM_UPGRADE"), callbackStorageUpgrade);

            }
            else
                Fight();
        }
        /// <summary>
        /// Uses the first two available weapon types of the first room wave set for the left and
        /// right slots; the list needs at least two entries.
        /// </summary>
        void InitWeapons()
        {
            var availableWeapons = _mission.room_wave_sets[0].GetAvailableWeapons();
            InitWeapon(availableWeapons[0], LeftWeaponParent, ref _leftWeaponPlate);
            InitWeapon(availableWeapons[1], RightWeaponParent, ref _rightWeaponPlate);
        }

        /// <summary>
        /// Replaces the plate held by the ref with one for the first equipped weapon of this type,
        /// or with an empty plate for the type. DestroyImmediate removes the old plate at once,
        /// before the new one is placed.
        /// </summary>
        void InitWeapon(WeaponType type, Transform parent, ref GameObject plate)
        {
            if (plate != null)
            {
                DestroyImmediate(plate);
                plate = null;
            }

            var equipped = Env.play.rules.gameState.Inventory.GetEquippedWeaponIds().ToList();
            PlayerWeaponRef playerWeaponRef = null;

            // Equipped ids are scanned in order and the first weapon whose type matches wins.
            foreach (var id in equipped)
            {
                var playerWeapon = Env.play.reference.Get<PlayerWeaponRef>(id);
                if (playerWeapon.type == type)
                {
                    playerWeaponRef = playerWeapon;
                    break;
                }
            }

            if (playerWeaponRef != null)
            {
                plate = Utils.Instantiate(WeaponPlatePrefab);
                var weaponPlate = plate.GetComponent<WeaponPlate>();
                weaponPlate.Init(playerWeaponRef);
                weaponPlate.OnActivate();
            }
            else
            {
                plate = Utils.Instantiate(WeaponPlateEmptyPrefab);
                var emptyPlate = plate.GetComponent<WeaponPlateEmpty>();
                emptyPlate.Init(type);
            }

            plate.PlaceUnderAndApplyLayer(parent);
        }

        /// <summary>
        /// Marks the mission started, calls ScreensManager.StartFrom for PVECampaignScreen, clears
        /// LastTimeSidePanelWasShown and sends MessageMissionStarted. A mission started by the
        /// tutorial only sends TutorialPlayPressedOnBriefingMessage; any other mission builds a PVE
        /// descriptor and starts PrototypeGame.
        /// </summary>
        void Fight()
        {
            _missionStarted = true;
            ScreensManager.StartFrom<PVECampaignScreen>();
            PVECampaignScreen.LastTimeSidePanelWasShown = false;

            GameMessenger.Get<MessageMissionStarted>().Send(_mission.id);

            if (TutorialProps.MissionStartedByTutorial(_mission.id))
            {
                GameMessenger.Get<TutorialPlayPressedOnBriefingMessage>().Send();
            }
            else
            {
                PrototypeGame.Mission = MissionDescriptor.CreatePVE(_mission);
                PrototypeGame.Start();
            }
        }
    }
}
