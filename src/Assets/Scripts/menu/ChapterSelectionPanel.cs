/*
 * Builds a horizontally scrolling row of chapter plates and reports which chapter the user picks.
 * Awake fits the clip region to the screen width and creates one plate per chapter in order. It
 * registers each plate's TabButton with the grid's TabControl, and that control's selection events
 * go to the private Select. Init stores the callback, refreshes the plates and slides the panel
 * in. Show and Hide animate between the resting position and a point 200 units above it, and
 * switch tab input on or off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DLC;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using NGUIControlsLibrary;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class ChapterSelectionPanel : MonoBehaviour
	{
		public UIScrollView ScrollView;
		public UIGrid Grid;

		private List<ChapterSelectionPlate> _plates = new List<ChapterSelectionPlate>();
		private Action<ChapterRef> _onSelectionChanged;
		private bool _isShown;
		/// <summary>
		/// Resting position captured in Awake. Both slide directions are computed from it.
		/// </summary>
		private Vector3 _localPos;
		private TabButton _selectedButton;
		private TabControl _tabControl;

		public ChapterRef SelectedChapter { get; private set; }

		/// <summary>
		/// Matches plates by reference. If no plate matches, nothing happens.
		/// </summary>
		public void Select(ChapterRef chapter)
		{
			foreach (ChapterSelectionPlate plate in _plates)
			{
				if (plate.Chapter == chapter)
				{
					_tabControl.SelectItem(plate.gameObject.GetComponent<TabButton>(), true, true);
					return;
				}
			}
		}

		public void Refresh()
		{
			_plates.ForEach(p => p.Refresh());			
		}

		public void Init(Action<ChapterRef> onSelectionChanged)
		{
			_onSelectionChanged = onSelectionChanged;

			_plates.ForEach(p => p.Refresh());

			// Slides in after a 0.5 second delay, unless the panel is already shown.
			Show(0.5f);
		}

		public void Show()
		{
			Show(0f);
		}

		public void Show(float delay)
		{
			// Guard that keeps a repeated call from restarting the slide.
			if (_isShown) return;

			gameObject.SetActive(true);
			NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject).Setup(offScreenPos, _localPos, delay, 0.5f, EasingType.CircularOut).ForcePlay();
			_isShown = true;
			_tabControl.IsEnabled = true;
		}

		public void Hide()
		{
			if (!_isShown) return;

			// The object is deactivated only when the slide-out animation finishes.
			NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject).Setup(_localPos, offScreenPos, 0f, 0.5f, EasingType.Linear).ForcePlay(() => gameObject.SetActive(false));
			_isShown = false;
			_tabControl.IsEnabled = false;
		}

		private void Awake()
		{
			_localPos = transform.localPosition;

			// setup subwindow shape
			UIPanel panel = ScrollView.GetComponent<UIPanel>();
			Vector4 region = panel.baseClipRegion;
			region.z = Utils.GetWidth();
			panel.baseClipRegion = region;

			// center scrollview

			Transform t = Grid.transform;
			Vector3 pos = t.localPosition;
			// With cellWidth 300 and a width of 1280, the grid's x becomes (300 - 1280) / 2 =
			// -490.
			pos.x = (Grid.cellWidth - Utils.GetWidth()) / 2;
			t.localPosition = pos;

			_tabControl = Grid.GetComponent<TabControl>();
			// Tab selections reach the private Select(TabButton), which stores the chapter and
			// notifies the callback.
			_tabControl.OnSelected += Select;

			IEnumerable<ChapterRef> chapters = Env.play.reference.GetAll<ChapterRef>().OrderBy(c => c.order);
			foreach (ChapterRef chapter in chapters)
			{
				GameObject plateObject = Utils.LoadAndInstantiate(ChapterSelectionPlate.PREFAB_PATH);
				Utils.PlaceUnderAndApplyLayer(plateObject, t);

				ChapterSelectionPlate plate = plateObject.GetComponent<ChapterSelectionPlate>();
				_plates.Add(plate);

				plate.Init(chapter);
				plate.GetComponent<UIDragScrollView>().scrollView = ScrollView;

				TabButton button = plateObject.GetComponent<TabButton>();
				_tabControl.AddButton(button);
			}
			Grid.Reposition();
			ScrollView.ResetPosition();
		}

		private void Select(TabButton button)
		{
			// A null button gives a null chapter, which clears SelectedChapter before the callback
			// runs.
			ChapterRef chapter = button != null ? button.gameObject.GetComponent<ChapterSelectionPlate>().Chapter : null;
			SelectedChapter = chapter;
			_onSelectionChanged.InvokeEvent(chapter);
		}

		private Vector3 offScreenPos
		{
			get { return _localPos + new Vector3(0f, 200f, 0f); }
		}
	}
}
