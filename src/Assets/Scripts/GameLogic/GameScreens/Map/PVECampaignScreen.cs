using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The campaign map: a chapter's missions as node plates (one per location, stacked), the chapter
	// tabs, the intel plate and a side panel for the selected mission; the Play button starts it.
	// After a mission the map reorganizes: the finished node goes, intel flies in, new missions appear.
	public class PVECampaignScreen : TreeNodesScreen
	{
		public ChapterSelectionPanel ChapterSelection;
		public IntelPlate IntelPlate;
		public ChapterInfoOverlayPlate ChapterInfoOverlay;
		public MapPointer MapPointer;
		public Transform MapParent;
		public Transform SidePanelParent;
		public UIWidget MarkerRestrictionWidget;

		public static bool LastTimeSidePanelWasShown;

		private const float MAX_ANIMATION_WAIT = 6f;

		private static string _lastChapterId;
		private static string _lastSelectedMissionId;
		private static int _completedMissionsSeen = -1;

		private ChapterRef _chapter;
		private CampaignScreenSidePanel _sidePanel;

		public bool IsReorganizing { get; private set; }

		public override string TopPanelTitle
		{
			get { return "LID_CAMPAIGN_SCREEN_TITLE"; }
		}

		public override BottomBoard.Category BottomBoardCategory
		{
			get { return BottomBoard.Category.Campaign; }
		}

		public override Action Play
		{
			get { return OnPlay; }
		}

		public void HideCurrentSidePanel()
		{
			if (_sidePanel == null)
				return;

			Destroy(_sidePanel.gameObject);
			_sidePanel = null;
			LastTimeSidePanelWasShown = false;
			ScreensManager.Instance.BottomBoard.SetPlayButtonLock(true);
			ChapterSelection.Show();
			IntelPlate.Show();
		}

		public void ShowSidePanelForSelectedPlate()
		{
			MissionNodePlate plate = _plates.Find(p => p.Selected) as MissionNodePlate;
			if (plate == null || plate.CurrentMission == null)
				return;

			HideCurrentSidePanel();

			MissionRef mission = plate.CurrentMission;
			if (Env.play.rules.IsMissionLockedByTimer(mission.id, Env.serverTime.UtcNow))
				_sidePanel = CampaignScreenSidePanelTimer.Create(this);
			else if (!Env.play.rules.IsMissionRequirementsMet(mission.id))
				_sidePanel = CampaignScreenSidePanelWeaponLock.Create(this);
			else
				_sidePanel = CampaignScreenSidePanelBriefing.Create(this);

			_sidePanel.Init(mission, false);
			_lastSelectedMissionId = mission.id;
			LastTimeSidePanelWasShown = true;

			float width = _sidePanel.GetSize().x;
			Vector3 to = new Vector3((Utils.GetWidth() - width) / 2f, 0f, 0f);
			NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(_sidePanel.gameObject).Setup(to + new Vector3(width, 0f, 0f), to, 0f, 0.3f, EasingType.CircularOut).ForcePlay();

			ChapterSelection.Hide();
			IntelPlate.Hide();
		}

		public override void OnPlateClicked(TreeNodePlate plate)
		{
			MissionNodePlate node = plate as MissionNodePlate;
			if (IsReorganizing || node == null || !node.CanBeSelected)
				return;

			if (node.Selected)
				SetSelection(null);
			else
				base.OnPlateClicked(plate);
		}

		protected override void OnActivate()
		{
			IsReorganizing = true;
			StartCoroutine(Reorganize());
		}

		protected override void OnDeactivate()
		{
			StopAllCoroutines();
			bool panelShown = LastTimeSidePanelWasShown;
			HideCurrentSidePanel();
			LastTimeSidePanelWasShown = panelShown;
			ClearAll();
			_chapter = null;
			IsReorganizing = false;
		}

		protected override void OnSelectionChanged(TreeNodePlate selectedPlate)
		{
			HideCurrentSidePanel();
			MapPointer.Toggle(selectedPlate != null, selectedPlate != null ? selectedPlate.transform.localPosition : Vector3.zero);
			if (selectedPlate != null)
				ShowSidePanelForSelectedPlate();
		}

		protected override TreeNodePlate CreatePlate(TreeNodeRef nodeRef)
		{
			GameObject go = Utils.Instantiate(NodePlatePrefab.gameObject);
			Utils.PlaceUnder(go, NodesParent);
			MissionNodePlate plate = go.GetComponent<MissionNodePlate>();
			plate.Init(this, nodeRef);
			_plates.Add(plate);
			return plate;
		}

		protected override bool IsRefEarned(string id)
		{
			return Env.play.rules.IsMissionCompleted(id);
		}

		protected override bool IsRefLocked(string id)
		{
			return Env.play.rules.IsMissionLocked(id, Env.play.rules.gameState.PlayerData.CompletedMissions_02);
		}

		protected override Vector3 GetNodeCoords(TreeNodeRef nodeRef)
		{
			LocationRef location = (nodeRef as MissionRef).location_ref;
			return location != null ? new Vector3(location.x, location.y, 0f) : Vector3.zero;
		}

		protected override List<TreeNodeRef> GetRefs()
		{
			return Reference.GetAll<MissionRef>().Where(m => m.chapter_ref == _chapter && !m.hidden).OrderBy(m => m.order_number).Cast<TreeNodeRef>().ToList();
		}

		// The back key (BackKeyManager) asks to close the side panel through Env.isSidePanel.
		private void Update()
		{
			if (Env.isSidePanel)
			{
				Env.isSidePanel = false;
				if (!IsReorganizing)
					SetSelection(null);
			}
		}

		private IEnumerator Reorganize()
		{
			yield return null;
			ScreensManager.Instance.BottomBoard.SetPlayButtonLock(true);

			List<CompletedMissionData> completed = Env.play.rules.gameState.PlayerData.CompletedMissions_02;
			MissionRef last = null;
			List<CompletedMissionData> before = completed;
			if (_completedMissionsSeen >= 0 && completed.Count > _completedMissionsSeen)
			{
				last = Reference.Find<MissionRef>(Env.play.GetLastCompletedMissionId());
				if (last != null)
					before = completed.Take(completed.Count - 1).ToList();
			}
			_completedMissionsSeen = completed.Count;

			ShowChapter(last != null ? last.chapter_ref : GetStartChapter(), before, last);
			ChapterSelection.Init(OnChapterSelected);
			ChapterSelection.Select(_chapter);

			if (last != null && last.chapter_ref == _chapter)
			{
				MissionNodePlate node = FindPlate(last);
				if (node != null)
				{
					node.PlayCompletion();
					IntelPlate.TryPlayAnimation(node);
				}
				float until = Time.realtimeSinceStartup + MAX_ANIMATION_WAIT;
				while ((IntelPlate.IsAnimating() || IsAnyPlateAnimating()) && Time.realtimeSinceStartup < until)
					yield return null;

				UpdateMissions(last);
				until = Time.realtimeSinceStartup + MAX_ANIMATION_WAIT;
				while (IsAnyPlateAnimating() && Time.realtimeSinceStartup < until)
					yield return null;
				UpdateMissions(null);
			}

			IsReorganizing = false;

			MissionNodePlate selected = null;
			if (LastTimeSidePanelWasShown && _lastSelectedMissionId != null)
				selected = Nodes().FirstOrDefault(p => p.CurrentMission != null && p.CurrentMission.id == _lastSelectedMissionId);
			if (selected == null && Env.tutorial != null)
				selected = NextMissionPlate();
			SetSelection(selected);
		}

		private void ShowChapter(ChapterRef chapter, List<CompletedMissionData> completed, MissionRef lastCompleted)
		{
			HideCurrentSidePanel();
			ClearAll();
			_chapter = chapter;
			_lastChapterId = chapter.id;

			MapParent.DestroyChilds();
			if (!string.IsNullOrEmpty(chapter.chapter_prefab_path))
				Utils.PlaceUnder(Utils.LoadAndInstantiate(chapter.chapter_prefab_path), MapParent);

			ChapterInfoOverlay.Init(chapter, OnChapterDownloaded);
			bool open = !ChapterInfoOverlay.IsActive();

			foreach (IGrouping<string, MissionRef> location in GetRefs().Cast<MissionRef>().GroupBy(m => m.location_id))
			{
				MissionNodePlate plate = CreatePlate(location.First()) as MissionNodePlate;
				plate.transform.localPosition = GetNodeCoords(location.First());
				plate.Chapter = chapter;
				plate.SetMarkerRestrictionWidget(MarkerRestrictionWidget);
				plate.SetState(TreeNodePlateState.AVAILABLE);
				foreach (MissionRef mission in location)
				{
					if (Env.play.IsMissionShown(mission.id, completed))
						plate.AddMission(mission);
				}
				plate.SetShown(open);
			}

			if (open)
				IntelPlate.Init(chapter, lastCompleted, completed);
			else
				IntelPlate.Hide();
			MapPointer.Toggle(false, Vector3.zero);
		}

		// lastCompleted != null: animate the missions that come and go; null: apply the final state.
		private void UpdateMissions(MissionRef lastCompleted)
		{
			foreach (MissionNodePlate plate in Nodes())
			{
				foreach (MissionRef mission in GetRefs().Cast<MissionRef>().Where(m => m.location_id == (plate.Ref as MissionRef).location_id))
				{
					bool shown = Env.play.IsMissionShown(mission.id);
					bool has = plate.HasMission(mission);
					if (shown && !has)
					{
						plate.AddMission(mission);
						if (lastCompleted != null)
							plate.PlayAppear();
					}
					else if (lastCompleted != null && shown && mission == lastCompleted)
						plate.PlayAppear();
					else if (!shown && has)
					{
						if (lastCompleted == null)
							plate.RemoveMission(mission);
						else if (mission != lastCompleted)
							plate.PlayDisappear();
					}
				}
			}
		}

		private IEnumerable<MissionNodePlate> Nodes()
		{
			return _plates.OfType<MissionNodePlate>();
		}

		private MissionNodePlate FindPlate(MissionRef mission)
		{
			return Nodes().FirstOrDefault(p => p.HasMission(mission));
		}

		// The tutorial's next mission: the one it waits for, else the newest playable one.
		private MissionNodePlate NextMissionPlate()
		{
			TutorialStep_Mission step = Env.tutorial.ActiveStep as TutorialStep_Mission;
			string waited = step != null ? step.MissionId : null;
			return Nodes().Where(p => p.CurrentMission != null).OrderBy(p => p.CurrentMission.id == waited).ThenBy(p => p.CurrentMission.order_number).LastOrDefault();
		}

		private bool IsAnyPlateAnimating()
		{
			return Nodes().Any(p => p.IsAnimating());
		}

		private ChapterRef GetStartChapter()
		{
			List<ChapterRef> chapters = Reference.GetAll<ChapterRef>().OrderBy(c => c.order).ToList();
			ChapterRef chapter = chapters.Find(c => c.id == _lastChapterId);
			if (chapter != null)
				return chapter;
			chapter = chapters.LastOrDefault(c => !c.Get_promo() && (string.IsNullOrEmpty(c.unlock_after_mission) || Env.play.rules.IsMissionCompleted(c.unlock_after_mission)));
			return chapter ?? chapters.First();
		}

		private void OnChapterSelected(ChapterRef chapter)
		{
			if (chapter == null || chapter == _chapter || IsReorganizing)
				return;

			ShowChapter(chapter, Env.play.rules.gameState.PlayerData.CompletedMissions_02, null);
			SetSelection(null);
		}

		// The downloaded chapter shown again, even while the map reorganizes (OnChapterSelected skips a chapter then).
		private void OnChapterDownloaded()
		{
			if (_chapter == null)
				return;
			ShowChapter(_chapter, Env.play.rules.gameState.PlayerData.CompletedMissions_02, null);
			SetSelection(null);
		}

		private void OnPlay()
		{
			if (_sidePanel != null && !IsReorganizing)
				_sidePanel.OnPlayButton();
		}
	}
}
