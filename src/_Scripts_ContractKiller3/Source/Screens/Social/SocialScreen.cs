/*
 * Social screen with three tab pages, battle log, leaderboards and a GC page, that share one
 * scroll view and grid. Select shows one page, hides the others, clears the grid's children and
 * resets the scroll. The page name that the handlers set feeds GetScreenName for navigation
 * analytics. OnActivate records the scroll view's bottom anchor, initialises both content pages
 * with the shared view and grid, and selects the default tab only when no page is active yet.
 */
using UnityEngine;
using NGUIControlsLibrary;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	public class SocialScreen : BaseScreen
	{
        public UIScrollView ScrollView;
        public UIGrid UIGrid;
	    protected int _actionsToDo = 0;
	    private int _initialScrollViewBottomOffset;

		private GameObject _activePage = null;
		private string _pageName = string.Empty;
		public TabControl TabControl;
		public TabButton SelectedButton;
		public BattleLogPage BattleLog;
		public LeaderboardsPage Leaderboards;
		public Transform GCPage;

		public override string TopPanelTitle { get { return Strings.LID_LEADER_BOARD_SCREEN_TITLE; } }

		public override BottomBoard.Category BottomBoardCategory { get { return BottomBoard.Category.Social; } }

		public override string GetScreenName() { return _pageName + "Social"; }

		public void OnBattleLogSelected()
		{
			_pageName = "BattleLog";
			Select(BattleLog);
		}

		public void OnLeaderboardsSelected()
		{
			_pageName = "Leaderboard";
			Select(Leaderboards);
		}

		public void OnGCSelected()
		{
			_pageName = "GCLeaderboard";
			Select(GCPage);
		}

        public void OnGCTapped()
        {
            Env.achievements.ShowAchievements();
        }

		private void Select(Component page)
		{
            // Restored on every call, even when the requested page is already active.
            ScrollView.panel.bottomAnchor.absolute = _initialScrollViewBottomOffset;

		    GameObject obj = page.gameObject;
			if (_activePage != obj)
			{
				// No analytics event is sent on the first selection. Later switches report the new
				// page name, which the handlers set before calling Select.
				if (_activePage != null)
				{
					Env.gameAnalytics.NAV__NAVIGATION(GetScreenName());
				}
				_activePage = obj;
				BattleLog.gameObject.SetActive(false);
				Leaderboards.gameObject.SetActive(false);
				GCPage.gameObject.SetActive(false);

                // Rows from the previous page are destroyed because all pages share this grid.
                UIGrid.transform.DestroyChilds();
                ScrollView.ResetPosition();

				_activePage.SetActive(true);
			}
		}

        protected override void OnActivate()
        {
            // Captured before the pages are initialised with it; Select restores it.
            _initialScrollViewBottomOffset = ScrollView.panel.bottomAnchor.absolute;

            string name = Env.play.GetLeaderboardName();
            Leaderboards.Init(
                name,
                "GUI/Menu/Prefabs/Social/LeaderboardPlate",
                Env.staticData.MaxPlayersInLeaderboard,
                ScrollView,
                UIGrid,
                _initialScrollViewBottomOffset,
                null
            );

            BattleLog.Init(ScrollView, UIGrid);

            // Looks up an object with this exact name anywhere in the scene and hides it if found.
            GameObject gc = GameObject.Find("3. GCButton");
            if (gc != null)
            {
                gc.gameObject.SetActive(false);
            }

            if (_activePage == null)
            {
                TabControl.SelectItem(SelectedButton, true);
            }
		}	
	}
}
