/*
 * Shows the current PvP event: its name, rules text, a countdown to its end, the player's rank,
 * and four tab pages that share one scroll view and grid. When offline or in the tutorial, Init
 * hides the panel. Otherwise it validates the event. If no event is current, it shows a modal wait
 * and syncs leaderboards, and the sync reply validates again, this time hiding the panel if there
 * is still no event. Updates are only subscribed to between OnActivate and OnDeactivate. The rank
 * is requested asynchronously and written when the reply arrives.
 */
using System;
using UnityEngine;
using NGUIControlsLibrary;
using Zenmetor.Localization;
using Zenmetor.ContractKiller3.TimedEvent;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class PVPEventPanel : MonoBehaviour, Message.ISubscriber, MessageLeaderboardsUpdated.ISubscriber
    {
        public LabelLocalization Name;
        public UITimer Timer;
        public LabelLocalization Rank;
        public LabelLocalization RulesLabel;

        public UIScrollView ScrollView;
        public UIGrid UIGrid;

        public int LeaderboadPlateHeight;
        public int RewardPlateHeight;
        public int MilestonePlateHeight;

        public TabControl TabControl;
        public TabButton SelectedButton;

        public LeaderboardsPage Leaderboards;
        public RewardsPage Rewards;
        public MilestonesPage Milestones;
        public RulesPage Rules;

        public UIPositionsSwitcher Switcher;

        private string _id;
        private string _leaderboardId;
        private bool _enabled;

        private RankedLeaderboardEntry _playerEntry;
        private int _maxEntries;
        private int _initialScrollViewBottomOffset;
        private double _timerSeconds;
        private GameObject _activePage;

        public void Init()
        {
            _maxEntries = RefUtils.GetInt(Env.play.reference, "max_leaderboards_entries_pvp_event");
            if (Env.Online && Env.tutorial == null)
            {
                ValidateEvent(UpdateLeaderboards);
            }
            else
            {
                SetupDisabled();
            }
        }

        /// <summary>
        /// A null event or an empty id counts as disabled and runs the given fallback. Init passes
        /// a sync retry here, while the sync reply passes SetupDisabled.
        /// </summary>
        private void ValidateEvent(Action ifDisabled)
        {
            var currentEvent = Env.leaderboards.GetCurrentEvent();
            _id = (currentEvent == null) ? null : currentEvent.id;
            _enabled = !string.IsNullOrEmpty(_id);
            if (_enabled)
            {
                // .Value on the nullable end time throws if it is empty, so an enabled event must
                // have an end time.
                SetupEnabled(Env.leaderboards.GetCurrentEventEndTime().Value);
            }
            else
            {
                LangUtils.InvokeEvent(ifDisabled);
            }            
        }
        
        private void SetupEnabled(System.DateTime endTime)
        {
            var eventRef = Env.play.reference.Get<PVPEventRef>(_id);
            // Seconds left on the server clock. From here on, Update counts this value down with
            // frame time instead of re-reading the clock.
            _timerSeconds = (endTime - Env.serverTime.UtcNow).TotalSeconds;
            Name.nonLocalizedText = Strings.GetString(eventRef.lid);
            RulesLabel.nonLocalizedText = Strings.GetString(eventRef.lid_rules);

            // List.Find returns null when no active leaderboard matches the event id. The next
            // line dereferences the result, so a match is required.
            var leaderboardInfo = Env.leaderboards.GetActiveLeaderboards().Find(b => b.leaderboard == _id);
            _leaderboardId = leaderboardInfo.leaderboardZenmetorOnName;
            UpdateRank();
            
            // Passes the bottom anchor offset that Start captured, so the leaderboard page can
            // restore the scroll view's original extent.
            Leaderboards.Init(_leaderboardId, "GUI/Menu/Prefabs/PVPEventLeaderboardPlate", _maxEntries, ScrollView, UIGrid, _initialScrollViewBottomOffset, null);
            Rewards.Init(_id, ScrollView, UIGrid);
            Milestones.Init(_id, ScrollView, UIGrid);

            // The switcher uses position 1 while the panel is shown and 0 when SetupDisabled hides
            // it.
            Switcher.SetPositionNumber(1);

            gameObject.SetActive(true);

            // On the fist appearance make sure that correct page is activated.
            if (_activePage == null)
            {
                TabControl.SelectItem(SelectedButton, true);
            }

            ((UITimerLabelSeparated)Timer).HoursLabel.transform.localPosition = new Vector3 (-10, 0, 0);
            ((UITimerLabelSeparated)Timer).MinutesLabel.transform.localPosition = new Vector3 (10, 0, 0);
        }

        private void SetupDisabled()
        {
            Switcher.SetPositionNumber(0);
            gameObject.SetActive(false);
        }

        public void OnActivate()
        {
            GameMessenger.Get<MessageLeaderboardsUpdated>().Subscribe(this);
        }

        public void OnDeactivate()
        {
            GameMessenger.UnsubscribeFromAll(this);
        }

        public void OnLeaderboardsSelected()
        {
            UpdateRank();
            UIGrid.cellHeight = LeaderboadPlateHeight;
            Select(Leaderboards);
        }

        public void OnRewardsSelected()
        {
            UIGrid.cellHeight = RewardPlateHeight;
            Select(Rewards);
        }

        public void OnMilestonesSelected()
        {
            UIGrid.cellHeight = MilestonePlateHeight;
            Select(Milestones);
        }

        public void OnRulesSelected()
        {
            Select(Rules);
        }

        /// <summary>
        /// Sync reply. It clears the modal wait and revalidates with SetupDisabled as the fallback,
        /// so a missing event ends the attempt instead of starting another sync.
        /// </summary>
        public void OnLeaderboardsUpdated()
        {
            DialogWait.HideModal();
            ValidateEvent(SetupDisabled);
        }

        private void Start()
        {
            // Select restores this value on every tab change.
            _initialScrollViewBottomOffset = ScrollView.panel.bottomAnchor.absolute;
        }

        private void Update()
        {
            if (_enabled)
            {
                // Counts down with scaled frame time. The int cast truncates, so 59.8 seconds
                // displays as 59. At zero or below the panel is hidden.
                _timerSeconds -= Time.deltaTime;
                Timer.UpdateTimer((int)_timerSeconds);
                if (_timerSeconds <= 0)
                {
                    SetupDisabled();
                }
            }
        }

        private void UpdateRank()
        {
            Env.gluon.GetLeaderboardPlayerEntry(_leaderboardId, OnLeaderboardPlayerEntryReceived);
        }

        private void UpdateLeaderboards()
        {
            DialogWait.ShowModal();
            Env.leaderboards.SyncIfNeeded(OnLeaderboardsUpdated, true);
        }

        /// <summary>
        /// Only a change of page clears the view. All four pages are hidden and every plate under
        /// the shared grid is destroyed at once, because childCount would not drop within the loop
        /// with the deferred Destroy.
        /// </summary>
        private void Select(Component page)
        {
            var go = page.gameObject;
            if (_activePage != go)
            {
                _activePage = go;
                Leaderboards.gameObject.SetActive(false);
                Rewards.gameObject.SetActive(false);
                Milestones.gameObject.SetActive(false);
                Rules.gameObject.SetActive(false);
                while (UIGrid.transform.childCount > 0)
                {
                    DestroyImmediate(UIGrid.transform.GetChild(0).gameObject);
                }
                ScrollView.ResetPosition();
                _activePage.SetActive(true);
            }
            // Runs even when the same page is reselected.
            ScrollView.panel.bottomAnchor.absolute = _initialScrollViewBottomOffset;
        }

        private void OnLeaderboardPlayerEntryReceived(GetLeaderboardEntriesMessage message)
        {
            string valueString = Strings.GetString("LID_N_A");
            // The rank falls back to the not-available text when the request failed or returned no
            // entries. Otherwise the first entry's rank is shown.
            if (message.succeeded && message.response.entries.Count > 0)
            {
                valueString = message.response.entries[0].entryValueRank.ToString();
            }
            
            Rank.nonLocalizedText = Strings.GetStringFormat("LID_MY_RANK_NUMBER", valueString);
        }
    }
}
