/*
 * Builds a horizontally scrolling store page for one category and keeps its item plates and detail
 * panels in step with game state. Init sorts the store items by order, keeps only those in the
 * chosen category that are not hidden, and creates a plate per item that doubles as a tab button.
 * Choosing a tab, whether through the tab control or by item id, passes the item and its pack
 * status to every content panel and to the DLC download manager. Game messages only raise a flag,
 * so a burst of them in one frame causes a single Refresh in the next Update. After
 * FocusOnSelected, LateUpdate eases the view until the selected plate is centred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Common;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class StoreScreen : BaseScreen, IPurchaisingScreen, Message.ISubscriber, MessageCountableAmountChanged.ISubscriber, MessageIAPPurchaised.ISubscriber, MessageItemEquipped.ISubscriber, MessageOverrideChanged.ISubscriber, MessageWeaponAdded.ISubscriber
    {
        public UIScrollView ScrollView;
        public UIGrid Grid;
        public UIScrollBar ScrollBar;
        public GameObject LeftArrow;
        public GameObject RightArrow;
        public LabelLocalization NothingAvailableLabel;
        public StoreScreenContent[] Contents;
		public DLCDownloadManager DownloadManager;

        /// <summary>
        /// Hands the one callback to each panel in Contents.
        /// </summary>
        public void SetSCBuyOverride(Action scBuyOverride)
        {
            Array.ForEach(Contents, c => c.SetSCBuyOverride(scBuyOverride));
        }

        public void FocusOnSelected()
        {
            // When the view cannot move horizontally, there is nothing to centre.
            if (!ScrollView.shouldMoveHorizontally)
                return;

            _scrollToSelectedPlate = true;
            // UpdateAutoScroll cancels itself while a SpringPanel is enabled, so a running spring
            // is stopped here before the flag is read in LateUpdate.
            ScrollView.DisableSpring();
            ScrollView.RestrictWithinBounds(instant: true);
        }

        public override string TopPanelTitle
        {
            get { return String.Empty; }
        }

        public override BottomBoard.Category BottomBoardCategory
        {
            get { return BottomBoard.Category.None; }
        }

        public override bool HasBottomBoard
        {
            get { return false; }
        }

        public override bool IsCached()
        {
            return true;
        }
        public bool IsRecommended()
        {
            return _fromRecommended;
        }

        protected override void OnActivate()
        {
            Env.playhaven.StoreLaunch();
        }

        /// <summary>
        /// Clears the selection and the category, so GetScreenName gives plain "Store" until the
        /// next Init.
        /// </summary>
        protected override void OnDeactivate()
        {
            _fromRecommended = false;
            Array.ForEach(Contents, c => c.Deactivate());

            _selectedItem = null;
            _selectedButton = null;
            _itemRef = null;
            _category = null;
        }

        public override string GetScreenName()
        {
            // A category id of "pistols" gives "pistolsStore".
            return (_category != null ? _category.id : string.Empty) + "Store";
        }

        #region MonoBehaviour

        /// <summary>
        /// Widens the clip region to the screen width. It then shifts the grid so the first cell's
        /// centre sits half a cell in from the left edge. With a width of 1024 and a prefab
        /// cellWidth of 200, x = (200 - 1024) / 2 = -412, which is -512 + 100.
        /// </summary>
        void Awake()
        {
            var panel = ScrollView.GetComponent<UIPanel>();
            var region = panel.baseClipRegion;
            region.z = Utils.GetWidth();
            panel.baseClipRegion = region;

            var gridTransform = Grid.transform;
            var localPosition = gridTransform.localPosition;
            localPosition.x = (Grid.cellWidth - Utils.GetWidth())/2f;
            gridTransform.localPosition = localPosition;

            _tabControl = Grid.GetComponent<NGUIControlsLibrary.TabControl>();
            // Tab selections arrive in Select(TabButton).
            _tabControl.OnSelected += Select;
            _fromRecommended = false;
        }

        void Update()
        {
            // The flag is set by the message handlers, so several messages in one frame still
            // cause a single Refresh.
            if (_refreshOnNextUpdate)
            {
                Refresh();
                _refreshOnNextUpdate = false;
            }
        }

        void LateUpdate()
        {
            UpdateAutoScroll();
        }

        void Start()
        {
            // These subscriptions are removed in OnDestroy.
            GameMessenger.Get<MessageOverrideChanged>().Subscribe(this);
            GameMessenger.Get<MessageIAPPurchaised>().Subscribe(this);
            GameMessenger.Get<MessageItemEquipped>().Subscribe(this);
            GameMessenger.Get<MessageWeaponAdded>().Subscribe(this);
            GameMessenger.Get<MessageCountableAmountChanged>().Subscribe(this);
        }

        void OnDestroy()
        {
            GameMessenger.UnsubscribeFromAll(this);
        }

        #endregion

        /// <summary>
        /// categoryId must name a CategoryRef, because its id and lid are read right away. A fresh
        /// Init also lifts any block set by DenySelectionUntilNextInit.
        /// </summary>
        public void Init(string categoryId, bool recommended)
        {
            _selectionAllowed = true;
            _fromRecommended = recommended;
            _category = Env.play.reference.Get<CategoryRef>(categoryId);
            ScreensManager.Instance.TopBoard.SetTitle(_category.lid);

            var playerLevel = Env.play.rules.GetPlayerLevel();

            var sortedItems = Env.play.reference.GetAll<StoreItemRef>();
            sortedItems.Sort(Env.play.CompareItemsByOrder);

            // Old plates and buttons are removed first, so a repeated Init, as from Reopen, does
            // not stack duplicates.
            Grid.transform.DestroyChilds();
            _tabControl.RemoveAllButtons();
            var cellWidth = 0;

            _plates = new List<BaseItemPlate>();
            foreach (var item in sortedItems)
            {
                if (item.Get_category_id() != _category.id)
                    continue;

                if (Env.play.IsHiddenInStore(item))
                    continue;

                BaseItemPlate plate;
                // Mystery boxes and item packs share the mystery-box plate, and every other item
                // gets a weapon plate.
                if (item is MysteryBoxRef || item is ItemPackRef)
                {
                    plate = MysteryBoxItemPlate.Create();
                }
                else
                {
                    plate = WeaponItemPlate.Create();
                }
                var plateGo = plate.gameObject;

                Utils.PlaceUnderAndApplyLayer(plateGo, Grid.transform);
                _plates.Add(plate);
                plate.Init(item, playerLevel);
                // Dragging on a plate scrolls the shared view.
                plate.GetComponent<UIDragScrollView>().scrollView = ScrollView;

                // The widest plate sets the uniform cell width. Widths of 180 and 240 give 240,
                // and an empty category leaves it at 0.
                cellWidth = Mathf.Max(plate.CellWidth, cellWidth);

                var button = plateGo.GetComponent<NGUIControlsLibrary.TabButton>();
                _tabControl.AddButton(button);
            } 

            Grid.cellWidth = cellWidth;
            Grid.Reposition();
            ScrollView.ResetPosition();
            _tabControl.SelectItem(_tabControl.Items.FirstOrDefault(), select: true);

            // The label shows only when no plate passed the category and hidden filters.
            var empty = _tabControl.Items.Count == 0;
            NothingAvailableLabel.gameObject.SetActive(empty);

            // The slide-in is added only when the UI animation LOD is above zero.
            // AddMissingComponent reuses an existing animation on a later Init.
            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                _bottomAnimation = NGUITools.AddMissingComponent<UIAnimation.UIAnimationMoveHere>(ScrollView.transform.parent.gameObject);
                _bottomAnimation
                    .Setup(0, -300, 0, 0.5f, UIAnimation.Interpolators.EasingType.CircularOut)
                    .SetSkipFrame(2)
                    .Play();
            }
        }

        /// <summary>
        /// Blocks only Select(TabButton). Select(string) still moves the tab control and focuses,
        /// but the panels are not refilled until Init runs again.
        /// </summary>
        public void DenySelectionUntilNextInit()
        {
            _selectionAllowed = false;
        }

        /// <summary>
        /// A linear search by item id. An unknown id does nothing.
        /// </summary>
        public void Select(string itemId)
        {
            NGUIControlsLibrary.TabButton buttonToSelect = null;

            foreach (var button in _tabControl.Items)
            {
                if (button.GetComponent<BaseItemPlate>().Item.Get_item_id() == itemId)
                {
                    buttonToSelect = button;
                    break;
                }
            }

            if (buttonToSelect == null)
                return;
                
            _tabControl.SelectItem(buttonToSelect, true, true);
            FocusOnSelected();
        }

        public void Select(NGUIControlsLibrary.TabButton button)
        {
            if (!_selectionAllowed)
                return;

            if (button == null)
                return;

            _selectedButton = button;

            _selectedItem = _selectedButton.GetComponent<BaseItemPlate>();
            _itemRef = _selectedItem.Item;
            // The id is looked up again as an EntityRef so that its pack status, and its pack id
            // if it implements IPackRef, can be read. Items that are not packs pass a single null
            // entry.
            var itemPackRef = Env.play.reference.Get<EntityRef>(_itemRef.Get_item_id());
            var packStatus = DLCDownloadManager.GetItemPackStatus(itemPackRef);
            // Panels get Refresh and Reopen back as callbacks, so they can ask for a redraw or a
            // full rebuild.
            Array.ForEach(Contents, c => c.Init(_itemRef, packStatus, Refresh, Reopen));
			// The manager reports state changes to OnDLCStateChanged, which runs this method
			// again.
			DownloadManager.Init(OnDLCStateChanged, new [] {itemPackRef is IPackRef ? ((IPackRef)itemPackRef).pack_id : null});
        }

        public void OnOverrideChanged()
        {
            RefreshOnNextUpdate();
        }

        public void OnIAPPurchaised()
        {
            RefreshOnNextUpdate();
        }

        public void OnWeaponAdded(string itemId)
        {
            RefreshOnNextUpdate();
        }

        public void OnItemEquipped(string itemId)
        {
            RefreshOnNextUpdate();
        }

        /// <summary>
        /// Every message handler only defers a Refresh. The message arguments are ignored.
        /// </summary>
        public void OnCountableAmountChanged(string id, int amount)
        {
            RefreshOnNextUpdate();
        }

        public void Reopen()
        {
            // Rebuilds the current category with recommended set to false, so IsRecommended
            // becomes false.
            Init(_category.id, false);
        }

        public void OnScrolled()
        {
            // The scrollbar value runs from 0 to 1. At 0 only the right arrow shows, at 1 only the
            // left, and between them both show.
            LeftArrow.SetActive(ScrollBar.value > 0);
            RightArrow.SetActive(ScrollBar.value < 1.0f);
        }
		
		void OnDLCStateChanged()
		{
            // Selecting the current button again gives the panels the new pack status. A null
            // button is ignored.
            Select(_selectedButton);
            return;
		}

        /// <summary>
        /// Set by FocusOnSelected and cleared by UpdateAutoScroll when it arrives, is blocked, or
        /// the user takes over.
        /// </summary>
        private bool _scrollToSelectedPlate;
        private bool _selectionAllowed;

        private bool _refreshOnNextUpdate;

        private bool _fromRecommended;
        private CategoryRef _category;
        private StoreItemRef _itemRef;
        private BaseItemPlate _selectedItem;
        private NGUIControlsLibrary.TabButton _selectedButton;
        private NGUIControlsLibrary.TabControl _tabControl;
        /// <summary>
        /// Plates from the last Init. The list is created there, so Refresh depends on Init having
        /// run.
        /// </summary>
        private List<BaseItemPlate> _plates;

        private Zenmetor.UIAnimation.UIAnimationMoveHere _bottomAnimation;

        private void RefreshOnNextUpdate()
        {
            _refreshOnNextUpdate = true;
        }

        /// <summary>
        /// Panels refresh first, then the selected plate, then every plate.
        /// </summary>
        private void Refresh()
        {
            Array.ForEach(Contents, c => c.Refresh());

            if (_selectedItem != null)
                _selectedItem.Refresh();

            foreach (var plate in _plates)
            {
                plate.Refresh();
            }
        }

        private void UpdateAutoScroll()
        {
            // Works only after FocusOnSelected and while a plate is selected.
            if (_selectedItem == null || !_scrollToSelectedPlate)
                return;
            
            var springPanel = ScrollView.gameObject.GetComponent<SpringPanel>();
            // Any drag momentum or active spring means the user or NGUI is moving the view, so
            // auto-scroll gives up instead of fighting it.
            if (Mathf.Abs(ScrollView.currentMomentum.x) > 0.005f || (springPanel != null && springPanel.enabled))
            {
                _scrollToSelectedPlate = false;
                return;
            }
            
            var cam = NGUITools.FindCameraForLayer(gameObject.layer);
            var screenPos = cam.WorldToViewportPoint(_selectedItem.transform.position);
            var xOffset = screenPos.x - 0.5f;
            // Moves a frame-rate-scaled share of the distance from centre. For a plate at viewport
            // x 0.8, xOffset is 0.3. With deltaTime 0.02 that gives Lerp(0, 0.3, 0.16) = 0.048,
            // and on a 1000-wide screen the view moves by -48.
            var offset = new Vector3(-Mathf.Sign(xOffset) * UIUtil.ScreenWidth() * Mathf.Lerp(0, Mathf.Abs(xOffset), Time.deltaTime * 8), 0, 0);
            ScrollView.MoveRelative(offset);
            ScrollView.UpdateScrollbars(recalculateBounds: true);
            // Stops at the content bounds or once the plate is within 1% of the viewport centre.
            if (ScrollView.RestrictWithinBounds(instant: true) || Mathf.Abs(xOffset) < 0.01f)
                _scrollToSelectedPlate = false;
        }

        private PlayerWeaponDescriptor GetDescriptor()
        {
            // Needs a selected item, since _itemRef is read without a check.
            return Env.player.GetWeapon(_itemRef.Get_item_id());
        }
    }
}
