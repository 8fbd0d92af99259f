/*
 * Loads a leaderboard and shows the top rows and the local player's entry, then scrolls smoothly
 * to the player's row. OnEnable sets a countdown of two and syncs. The sync callback sends two
 * requests, one for the top range and one for the player's entry. Each reply stores its result and
 * calls ActionComplete, which rebuilds the grid once the counter reaches zero. LateUpdate then
 * eases the scroll view toward _scrollTarget until the row is centred, bounds stop the move, or
 * the user drags.
 */
using UnityEngine;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class LeaderboardsPage : MonoBehaviour
    {
        public LeaderboardPlate PlayerLowPlate;
        public int PlayerLowPlateSize;

        public GameObject loadingPlate;
        public GameObject errorPlate;

        /// <summary>
        /// Counts the replies still expected before the grid is rebuilt. Only OnEnable resets it,
        /// so a later GetLeaderBoards call rebuilds after each reply.
        /// </summary>
        protected int _actionsToDo;

        private List<RankedLeaderboardEntry> _allEntries;
        private RankedLeaderboardEntry _playerEntry;

        private string _id;
        private string _platePrefab;
        private int _maxEntries;
        private int _initialScrollViewBottomOffset;

        private UIScrollView _scrollView;
        private UIGrid _uiGrid;

        private System.Action<RankedLeaderboardEntry> _onLeaderboardPlayerEntryReceived;
        private Transform _scrollTarget;
        private bool _scrollToTarget;

        private void OnEnable()
        {
            _actionsToDo = 2;
            GetLeaderBoards();
        }

        private void LateUpdate()
        {
            UpdateAutoScroll();
        }

        private void OnDestroy()
        {
            _allEntries = null;
            _playerEntry = null;
        }

        public void GetLeaderBoards()
        {
            Env.CheckOnlineRestart();
            loadingPlate.SetActive(true);
            errorPlate.SetActive(false);
            Env.leaderboards.SyncIfNeeded(OnLeaderboardsUpdated, false);
        }

        public void Init(string id, string platePrefab, int maxEntries, UIScrollView scrollView, UIGrid uiGrid, int initialScrollViewBottomOffset,
            System.Action<RankedLeaderboardEntry> onLeaderboardPlayerEntryReceived)
        {
            _id = id;
            _platePrefab = platePrefab;
            _maxEntries = maxEntries;
            _initialScrollViewBottomOffset = initialScrollViewBottomOffset;

            _scrollView = scrollView;
            _uiGrid = uiGrid;
            _onLeaderboardPlayerEntryReceived = onLeaderboardPlayerEntryReceived;
        }

        /// <summary>
        /// Virtual so that a subclass can fetch differently. Any override still has to call
        /// ActionComplete as many times as _actionsToDo expects.
        /// </summary>
        protected virtual void OnLeaderboardsUpdated()
        {
            Env.gluon.GetLeaderboardEntriesByRankRange(_id, 1, _maxEntries, OnLeaderboardEntriesReceived);
            Env.gluon.GetLeaderboardPlayerEntry(_id, OnLeaderboardPlayerEntryReceived);
        }

        protected void OnLeaderboardEntriesReceived(GetLeaderboardEntriesByRankRangeMessage message)
        {
            if (message.succeeded)
            {
                _allEntries = message.response.entries;
                loadingPlate.SetActive(false);
                errorPlate.SetActive(false);
            }
            else
            {
                _allEntries = null;
                loadingPlate.SetActive(false);
                errorPlate.SetActive(true);
            }
            ActionComplete();
        }

        /// <summary>
        /// A failure here does not show the error plate, and the error is cleared only when the top
        /// entries loaded. The callback is raised with null when there is no player entry.
        /// </summary>
        protected void OnLeaderboardPlayerEntryReceived(GetLeaderboardEntriesMessage message)
        {
            if (message.succeeded)
            {
                if (message.response.entries.Count > 0)
                {
                    _playerEntry = message.response.entries[0];
                }
                else
                {
                    _playerEntry = null;
                }
                loadingPlate.SetActive(false);
                if (_allEntries != null)
                    errorPlate.SetActive(false);
            }
            else
            {
                _playerEntry = null;
            }
            _onLeaderboardPlayerEntryReceived.InvokeEvent(_playerEntry);
            ActionComplete();
        }

        /// <summary>
        /// Turns off the spring so that UpdateAutoScroll does not read it as user motion and cancel
        /// straight away.
        /// </summary>
        private void FocusOnPlate()
        {
            _scrollToTarget = true;
            _scrollView.DisableSpring();
        }

        protected void ActionComplete()
        {
            _actionsToDo--;

            // Waits for both replies and skips the rebuild when the page was hidden in the
            // meantime.
            if (_actionsToDo <= 0 && this.gameObject.activeInHierarchy)
            {
                _uiGrid.transform.DestroyChilds();
                if (_allEntries != null)
                {
                    ShowLeaderboardEntries();
                }

                if (_playerEntry != null)
                {
                    ShowPlayerLeaderboardEntry();
                }

                FocusOnPlate();
            }
        }

        private void ShowLeaderboardEntries()
        {
            foreach (var entry in _allEntries)
            {
                CreateLeaderboardPlate(entry);
            }
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// With _maxEntries of 100, ranks 1 to 100 are already in the grid. Rank 101 is appended as
        /// one more row. Rank 250 uses the pinned low plate, which raises the panel's bottom edge
        /// by PlayerLowPlateSize and targets the last grid row.
        /// </summary>
        private void ShowPlayerLeaderboardEntry()
        {
            var rank = _playerEntry.entryValueRank;
            if (rank > _maxEntries)
            {
                if (rank == _maxEntries + 1)
                {
                    _scrollTarget = CreateLeaderboardPlate(_playerEntry).transform;
                }
                else
                {
                    PlayerLowPlate.Init(_playerEntry, _scrollView, true);
                    PlayerLowPlate.gameObject.SetActive(true);
                    
                    _scrollView.panel.bottomAnchor.absolute = _initialScrollViewBottomOffset + PlayerLowPlateSize;
                    _scrollView.UpdatePosition();
                    _scrollTarget = _uiGrid.GetChild(_uiGrid.transform.childCount - 1);
                }
            }
        }

        private LeaderboardPlate CreateLeaderboardPlate(RankedLeaderboardEntry entry)
        {
            var go = Utils.LoadAndInstantiate(_platePrefab);
            Utils.PlaceUnderAndApplyLayer(go, _uiGrid.transform);
            var plate = go.GetComponent<LeaderboardPlate>();
            // Matches by owner id, so the player's own row in the top range is highlighted and
            // becomes the scroll target.
            var isPlayer = entry != null && _playerEntry != null && entry.ownerId == _playerEntry.ownerId;
            plate.Init(entry, _scrollView, isPlayer);
            if (isPlayer)
            {
                _scrollTarget = plate.transform;
            }
            _uiGrid.Reposition();
            return plate;
        }

        /// <summary>
        /// Each frame moves by a share of the target's viewport distance from the centre, with that
        /// share growing with Time.deltaTime * 2. For diff = 0.3 and a frame time of 0.016, the
        /// share is 0.3 * 0.032 = 0.0096 of the value from UIUtil.ScreenWidth, moving downward. The
        /// scroll stops once any momentum or spring appears, when the bounds clamp the movement, or
        /// when the target is within 0.01 of the centre.
        /// </summary>
        private void UpdateAutoScroll()
        {
            if (_scrollToTarget && _scrollTarget != null && _scrollView.shouldMoveVertically)
            {
                var spring = _scrollView.gameObject.GetComponent<SpringPanel>();
                if (Mathf.Abs(_scrollView.currentMomentum.y) > 0.005f || (spring != null && spring.enabled))
                {
                    _scrollToTarget = false;
                }
                else
                {
                    Camera cam = NGUITools.FindCameraForLayer(this.gameObject.layer);
                    var vp = cam.WorldToViewportPoint(_scrollTarget.position);
                    var diff = vp.y - 0.5f;
                    var target = new Vector3(0f, -Mathf.Sign(diff) * UIUtil.ScreenWidth() * Mathf.Lerp(0, Mathf.Abs(diff), Time.deltaTime * 2f), 0f);
                    _scrollView.MoveRelative(target);
                    if (_scrollView.RestrictWithinBounds(true) || (Mathf.Abs(diff) < 0.01f))
                    {
                        _scrollToTarget = false;
                    }
                }

            }
        }
    }
}
