/*
 * A map node plate that stacks several missions and shows the one with the lowest order_number as
 * its current mission. It animates appearing, disappearing, completion and changes to the stack
 * count. The plate is active only when three things hold: the screen has set IsShown, no animation
 * has hidden it through Hide, and it holds at least one mission. While the plate is shown but
 * off-screen, LateUpdate keeps an edge marker pinned inside the padded viewport and turned toward
 * the plate. LateUpdate also refreshes the reset timer once per second. Init needs _panel from
 * Awake, and marker placement needs SetMarkerRestrictionWidget to have been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;

using Interpolators = Zenmetor.UIAnimation.Interpolators;
using LCG = UnityEngine.Random;
using Zenmetor;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class MissionNodePlate : TreeNodePlate
    {
        public Transform IconContainer;

        public GameObject RecommendedLabel;

        public LabelLocalization TimerLabel;

        public Transform StackIcon;
        public LabelLocalization StackLabel;

        public Transform DistanceTypeIcon;
        public UIWidget DistanceTypeBG;
        public GameObject LongDistanceIcon;
        public GameObject ShortDistanceIcon;

        public GameObject KeyBlock;
        public UIAnimationAutoPlay KeyBlockAnimations;
        public LabelLocalization KeyLabel;
        public Transform KeyIconOffset;

        GameObject          _marker;
        UIWidget            _markerRestrictionWidget;
        /// <summary>
        /// Every Play* method clears this list before adding its own animations, so IsAnimating
        /// only sees the latest sequence.
        /// </summary>
        UIAnimationList     _animations = new UIAnimationList(4);

        List<MissionRef>    _missions = new List<MissionRef>();
        DoRarely            _timerDoRarely = new DoRarely();
        Vector3             _nodeSize;
        float               _paddingTop;
        float               _paddingBottom;
        /// <summary>
        /// This flag is kept apart from IsShown so that animations can show or hide the plate
        /// without changing the screen's own visibility decision.
        /// </summary>
        bool                _isHidden;

        UIPanel _panel;
        int _panelDefaultDepth;

        PVECampaignScreen _campaignScreen;

        public bool IsPVP { get; set;}
        /// <summary>
        /// CurrentMission is the lowest-ordered entry of _missions, or null when the list is empty,
        /// so a plate with no missions can't be selected.
        /// </summary>
        public bool CanBeSelected { get { return CurrentMission != null; } }
        public bool IsShown { get; private set; }
        public bool IsKeyMission { get; private set; }

        public override void Init(TreeNodesScreen parent, TreeNodeRef nodeRef)
        {
            base.Init(parent, nodeRef);

            // SetShown and UpdateTimer read IsReorganizing from this field, so they expect the
            // parent to be a PVECampaignScreen.
            _campaignScreen = parent as PVECampaignScreen;

            RecommendedLabel.SetActive(false);
            KeyBlock.SetActive(false);

            // The marker is parented to the screen rather than to the plate, so it stays active
            // when the plate deactivates itself; for the same reason OnDestroy removes it
            // explicitly.
            _marker = Utils.LoadAndInstantiate("GUI/Menu/Prefabs/MissionNodeMarker");
            _marker.transform.parent = parent.transform;
            _marker.transform.localScale = Vector3.one;
            _marker.SetActive(false);

            // UpdateState picks the current mission, builds its icon and applies visibility.
            UpdateState();
        }

        public override void SetState(TreeNodePlateState state)
        {
            State = state;
            _panel.alpha = State == TreeNodePlateState.Inactive ? 0.3f : 1.0f;

            // The depth recorded here is restored by UpdateIcon after it rebuilds the icon.
            _panelDefaultDepth = _panel.depth;
        }

        public override void SetSelection(bool selected)
        {
            Selected = selected;
            // Selected is set before the tween because currentScale depends on it: 1.33 when
            // selected, 1.0 otherwise.
            TweenScale.Begin(gameObject, 0.1f, Vector2.one * currentScale).method = UITweener.Method.EaseInOut;

            if(Selection != null )
            {
                Selection.SetActive(Selected);
            }
        }

        public void SetRecommended()
        {

        }

        public void SetMarkerRestrictionWidget(UIWidget widget)
        {
            _markerRestrictionWidget = widget;
        }

        public void SetShown(bool shown)
        {
            bool prevShown = IsShown;
            IsShown = shown;
            RefreshVisibility();
            // The show animation plays only on a hidden-to-shown change and not while the screen
            // reorganizes. Hiding calls UpdateMarker at once, which switches the marker off
            // because IsShown is now false.
            if(IsShown && !prevShown && !_campaignScreen.IsReorganizing) PlayShow();
            if(!IsShown) UpdateMarker();
        }

        public void AddMission(MissionRef mission)
        {
            _missions.Add(mission);
            // UpdateState may pick a new current mission, for example when the added mission has a
            // lower order_number, and then rebuilds the icon.
            UpdateState();
        }

        public void RemoveMission(MissionRef mission)
        {
            _missions.Remove(mission);
            UpdateState();
        }

        public bool HasMission(MissionRef mission)
        {
            return _missions.Contains(mission);
        }

        public IEnumerable<MissionRef>Missions 
        {
            get { return _missions; }
        }

        public MissionRef CurrentMission { get; private set; }

        public ChapterRef Chapter { get; set; }

        public void Hide()
        {
            _isHidden = true;
            RefreshVisibility();
        }

        public void Show()
        {
            _isHidden = false;
            RefreshVisibility();
        }

        public void PlayAppear()
        {
            // With a stack, appearing is shown as a count change from count-1 to count. For
            // example, with 3 missions the label goes from "2" to "3" instead of playing the full
            // appear.
            if(GetMissionsCount() > 1) PlayCounterChange(-1, 0);
            else PlayAppearFull();

            SoundManager.ISoundEffect effect = SoundManager.SoundManager.Instance.GetEffect("map_icon");
            if(effect != null) effect.Play();
        }

        void PlayAppearFull()
        {
            _animations.Clear();
            Show();

            // The plate zooms from scale 5 down to currentScale while its panel fades in.
            _animations.Add(gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(5, currentScale, 0, 0.35f, Interpolators.EasingType.CircularOut).Play());
            _animations.Add(gameObject.AddComponent<UIAnimationAlphaPanel>().Setup(0, 1, 0, 0.2f, Interpolators.EasingType.Linear).Play());
            // The key banner plays only for key missions on a shown plate. When the longest banner
            // animation finishes, its callback deactivates the banner again.
            if(IsKeyMission && IsShown)
            {
                KeyBlock.SetActive(true);
                KeyBlockAnimations.collectedAnimations.GetLongest().onFinish = delegate()
                {
                    KeyBlock.SetActive(false);
                };
                KeyBlockAnimations.Play();
            }
        }

        public void PlayDisappear()
        {
            // With a stack, disappearing is shown as the count dropping by one. For example, with
            // 3 missions the label goes from "3" to "2".
            if(GetMissionsCount() > 1) PlayCounterChange(0, -1);
            else PlayDisappearFull();
        }

        void PlayDisappearFull()
        {
            _animations.Clear();
            // Show() runs first so the plate is active while it animates. The finish callback of
            // the longest animation calls Hide, which sets _isHidden and deactivates the plate.
            Show();

            _animations.Add(gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(currentScale, 0.2f, 0, 0.35f, Interpolators.EasingType.CircularIn).Play());
            _animations.Add(gameObject.AddComponent<UIAnimationAlphaPanel>().Setup(1, 0, 0, 0.35f, Interpolators.EasingType.Linear).Play());

            _animations.GetLongest().SetOnFinish(() => Hide());
        }

        public void PlayCompletion()
        {
            if(GetMissionsCount() > 1) PlayCounterChange(0, -1);
            else PlayCompletionFull();
        }

        void PlayCompletionFull()
        {
            _animations.Clear();
            Show();

            _animations.Add(gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(currentScale, 0.2f, 0, 0.5f, Interpolators.EasingType.BounceInOut).Play());
            _animations.Add(gameObject.AddComponent<UIAnimationAlphaPanel>().Setup(1, 0, 0, 0.5f, Interpolators.EasingType.Linear).Play());

            _animations.GetLongest().SetOnFinish(() => Hide());
        }

        void PlayCounterChange(int deltaFrom, int deltaTo)
        {
            _animations.Clear();
            Show();

            // Both texts are computed up front from the current count. The label shows textFrom
            // now, and the event animation switches it to textTo during its run.
            string textFrom = (GetMissionsCount() + deltaFrom).ToString();
            string textTo = (GetMissionsCount() + deltaTo).ToString();
            StackLabel.nonLocalizedText = textFrom;

            _animations.Add(gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(currentScale, 0.2f, 0, 0.5f, Interpolators.EasingType.BounceInOut).SetLoopParameters(true, false).Play());
            _animations.Add(gameObject.AddComponent<UIAnimationEvents>().AddEvent(1, () => StackLabel.nonLocalizedText = textTo).Setup(0, 0.3f, Interpolators.EasingType.Linear).Play());
        }

        void PlayShow()
        {
            _animations.Clear();
            Show();

            _animations.Add(gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(5, currentScale, 0, 0.35f, Interpolators.EasingType.CircularOut).Play());
            _animations.Add(gameObject.AddComponent<UIAnimationAlphaPanel>().Setup(0, 1, 0, 0.2f, Interpolators.EasingType.Linear).Play());
        }

        public bool IsAnimating()
        {
            // This is only true while the plate is shown. Press and release skip their scale tween
            // while it is true, so the tween does not fight the running animations.
            return IsShown && (_animations.IsPlaying() || KeyBlockAnimations.IsPlaying());
        }

        public override void OnPlateClicked()
        {
            base.OnPlateClicked();
        }

        public override void OnPlatePress()
        {
            if(!IsAnimating())
            {
                // Pressing shrinks the plate to 87% of its current scale, for example 1.33 × 0.87
                // ≈ 1.16 when selected.
                TweenScale.Begin(gameObject, 0.1f, Vector2.one * currentScale * 0.87f).method = UITweener.Method.EaseInOut;
            }

            base.OnPlatePress();
        }

        public override void OnPlateRelease()
        {
            if(!IsAnimating())
            {
                TweenScale.Begin(gameObject, 0.1f, Vector2.one * currentScale).method = UITweener.Method.EaseInOut;
            }

            base.OnPlateRelease();
        }

        // Aux

        float currentScale
        {
            get { return Selected ? 1.33f : 1.0f; }
        }

        bool PlateIsVisible()
        {
            // _nodeSize is the collider's full bounds size, so this box around the plate is twice
            // the bounds. The plate counts as visible if the box overlaps 0..1 horizontally and
            // the padded band vertically.
            Vector3 a = Camera.main.WorldToViewportPoint(transform.position - _nodeSize);
            Vector3 b = Camera.main.WorldToViewportPoint(transform.position + _nodeSize);

            return b.x >= 0 && a.x <= 1 && b.y >= _paddingBottom && a.y <= 1 - _paddingTop;
        }

        void UpdateMarker()
        {
            if(!IsShown || PlateIsVisible())
            {
                _marker.SetActive(false);
            }
            else
            {
                // Paddings are recomputed only when the marker goes from hidden to shown, not on
                // every frame.
                if(!_marker.activeSelf) RecalculatePaddings();

                UpdateMarkerPosition();
                _marker.SetActive(true);
            }
        }

        void UpdateMarkerPosition()
        {
            // Clamping happens in viewport space, and z is kept, so the marker lands at the
            // plate's depth on the nearest allowed edge point.
            Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
            pos.x = Mathf.Clamp(pos.x, 0, 1);
            pos.y = Mathf.Clamp(pos.y, _paddingBottom, 1 - _paddingTop);

            _marker.transform.position = Camera.main.ViewportToWorldPoint(pos);

            // The marker's up axis is turned toward the plate so that it points at the off-screen
            // node.
            Vector3 dir = (transform.position - _marker.transform.position).normalized;
            _marker.transform.localRotation = Quaternion.FromToRotation(Vector3.up, dir);
        }

        public void UpdateIcon()
        {
            // Both containers are emptied first, so a plate with no current mission is left with
            // no icons.
            UnityExtensions.DestroyChilds(IconContainer);
            UnityExtensions.DestroyChilds(KeyIconOffset);

            MissionRef mission = CurrentMission;
            if(mission == null) return;

            List<MissionIconRef> icons = Env.play.reference.GetAll<MissionIconRef>();
            // The icon used is the first MissionIconRef whose mission_type matches the current
            // mission.
            MissionIconRef icon = icons.Find(i => i.mission_type == mission.mission_type);
            if (icon != null)
            {
                GameObject prefab = Utils.LoadAndInstantiate(icon.prefab_path);
                Utils.PlaceUnder(prefab, IconContainer);

                MissionIcon missionIcon = prefab.GetComponent<MissionIcon>();
                if(missionIcon != null)
                {
                    var isUnlocked = Env.play.rules.IsMissionRequirementsMet(CurrentMission.id);
                    if(!isUnlocked) missionIcon.SetUnavailable();

                    // A random extra delay of up to 2 s keeps the idle animations of different
                    // plates out of step.
                    missionIcon.AnimationsDelay += LCG.Range(0f, 2f);

                    if(missionIcon.DistanceIconOffset != null)
                    {
                        DistanceTypeIcon.gameObject.SetActive(true);
                        // Sniper missions show the long-distance icon; all other weapon types show
                        // the short-distance one.
                        bool isLong = (mission.weapon_required == WeaponType.Sniper);
                        LongDistanceIcon.SetActive(isLong);
                        ShortDistanceIcon.SetActive(!isLong);
                        DistanceTypeBG.color = missionIcon.DistanceIconBGColor;
                        DistanceTypeIcon.transform.localPosition = missionIcon.DistanceIconOffset.localPosition;
                    }
                    else
                    {
                        DistanceTypeIcon.gameObject.SetActive(false);
                    }

                    if(missionIcon.StackIconOffset != null) StackIcon.localPosition = missionIcon.StackIconOffset.localPosition;

                    missionIcon.SetWeaponType(mission.weapon_required);

                    IsKeyMission = icon.mission_type == MissionType.boss || icon.mission_type == MissionType.story;
                    if(IsKeyMission)
                    {
                        // Because && binds tighter than ||, a promo chapter always loses key
                        // status. An out-of-date chapter loses it only when asset bundles are in
                        // use.
                        if(Env.props.UseAssetBundles && mission.chapter_ref.GetStatus() != DLC.AssetBundlePack.Status.UpToDate || mission.chapter_ref.Get_promo())
                        {
                            IsKeyMission = false;
                        }
                    }

                    if(IsKeyMission)
                    {                        
                        string key = icon.mission_type == MissionType.boss ? Strings.GetString("LID_BOSS_LOCATED") : Strings.GetString("LID_INTEL_LOCATED");     
                        UIAnimationPresets.SetTextAndAnimate(KeyLabel, key, 0.7f, 0.7f, 0.7f);

                        string prefabPath = mission.icon_prefab_path_briefing;
                        if(!string.IsNullOrEmpty(prefabPath))
                        {
                            GameObject o = Utils.LoadAndInstantiate(prefabPath);
                            Utils.PlaceUnder(o, KeyIconOffset);
                            // Every widget in the key icon, including inactive ones, is forced to
                            // depth 13.
                            Array.ForEach(o.GetComponentsInChildren<UIWidget>(true), w => w.depth = 13);
                        }
                    }

                    _panel.depth = _panelDefaultDepth;
                }

                // One random delay is shared by all animations in this prefab, so they stay in
                // sync with each other but are offset from other plates.
                float delayRandom = LCG.Range(0f, 1.5f);
                Array.ForEach(prefab.GetComponentsInChildren<Zenmetor.UIAnimation.UIAnimation>(true), a => 
                {
                    a.delayBeforeStart += delayRandom;
                    a.lod = 1;
                });
            }
        }

        void UpdateTimer()
        {
            if(CurrentMission == null) return;

            DateTime missionTime = Env.play.GetTimeWhenMissionResets(CurrentMission);
            DateTime currentTime = Env.serverTime.UtcNow;
    
            // The timer is hidden while the screen reorganizes and once the reset time has passed.
            if(_campaignScreen.IsReorganizing || currentTime > missionTime)
            {
                TimerLabel.gameObject.SetActive(false);
            }
            else
            {
                TimerLabel.gameObject.SetActive(true);

                TimeSpan t = missionTime - currentTime;
                // The text is built from the span's Hours, Minutes and Seconds; for example, 2 h 5
                // m 9 s gives "02:05:09".
                TimerLabel.nonLocalizedText = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
        }

        void UpdateState()
        {
            // OrderBy is stable, so ties on order_number keep the order in which missions were
            // added. FirstOrDefault gives null when no missions remain.
            MissionRef currentMission = _missions.OrderBy(m => m.order_number).FirstOrDefault();
            // The icon is rebuilt only when the current mission actually changes, not on every add
            // or remove.
            if(CurrentMission != currentMission)
            {
                CurrentMission = currentMission;
                UpdateIcon(); 
            }
            RefreshVisibility();

            if(CurrentMission != null)
            {
                int count = GetMissionsCount();
                StackLabel.nonLocalizedText = count.ToString();
                // The stack badge (the label's parent) appears only for two or more missions.
                StackLabel.transform.parent.gameObject.SetActive(count > 1);
            }
        }

        int GetMissionsCount()
        {
            return _missions.Count;
        }

        void RefreshVisibility()
        {
            gameObject.SetActive(IsShown && !_isHidden && GetMissionsCount() > 0);
        }

        void RecalculatePaddings()
        {
            float y = _markerRestrictionWidget.transform.localPosition.y;
            Vector3[] corners = _markerRestrictionWidget.GetSides(_markerRestrictionWidget.transform);
            int height = Utils.GetHeight();

            // Local y positions are treated as pixel offsets from the screen centre and turned
            // into viewport fractions. For example, with height 1000, y 0, a bottom side at -400
            // and a top side at 300, this gives 0.1 and 0.2, leaving the band 0.1..0.8.
            _paddingBottom = 0.5f + (y + corners[3].y) / height;
            _paddingTop = 0.5f - (y + corners[1].y) / height;
        }

        // Unity events

        void Awake()
        {
            _panel = GetComponent<UIPanel>();
        }

        void Start()
        {
            // The bounds size is cached once and used by PlateIsVisible.
            _nodeSize = collider.bounds.size;
        }

        void LateUpdate()
        {
            UpdateMarker();
            // The timer label is refreshed at most once per second.
            if(_timerDoRarely.DoEvery(1)) UpdateTimer();
        }

        void OnDestroy()
        {
            // Needed because the marker is not a child of this plate.
            GameObject.DestroyImmediate(_marker);
        }
    }
}
