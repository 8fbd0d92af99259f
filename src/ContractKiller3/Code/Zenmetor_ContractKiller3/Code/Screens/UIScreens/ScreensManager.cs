using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The menu's screen switcher, on the menu level's UI root. One screen is current; switching
	// removes it (cached screens are kept for later, see UIElement), makes the next one from its
	// prefab (GUI/Menu/Prefabs/Screens/<Type>), sets the boards from it (TopBoard title and back button,
	// BottomBoard tab and Play button), runs the caller's init (which may set the title, or what the boards
	// read: then they are set again) and activates it.
	public class ScreensManager : MonoBehaviour
	{
		private const string SCREENS_PATH = "GUI/Menu/Prefabs/Screens/";
		private const string TOP_BOARD_PATH = "GUI/Menu/Prefabs/TopBoard";
		private const string BOTTOM_BOARD_PATH = "GUI/Menu/Prefabs/BottomBoard";

		private class Entry
		{
			public Type Type;
			public Action<BaseScreen> Init;
		}

		public TopBoard TopBoard;
		public BottomBoard BottomBoard;

		private static Type _startScreen;
		private bool _isSwitchEnabled = true;
		private BaseScreen _current;
		private Entry _currentEntry;
		private readonly List<Entry> _history = new List<Entry>();
		private Entry _pending;

		public static ScreensManager Instance { get; private set; }

		public static bool IsPreloadingUI { get; private set; }

		public bool IsSwitchEnabled
		{
			get { return _isSwitchEnabled; }
			set { _isSwitchEnabled = value; }
		}

		public static bool Exists()
		{
			return Instance != null;
		}

		public static void StartFrom<T>() where T : BaseScreen
		{
			_startScreen = typeof(T);
		}

		public static void PreloadUI()
		{
			IsPreloadingUI = true;
			Resources.Load(TOP_BOARD_PATH);
			Resources.Load(BOTTOM_BOARD_PATH);
			Resources.Load(GetPrefabPath(_startScreen ?? typeof(LandingScreen)));
			IsPreloadingUI = false;
		}

		public BaseScreen GetCurrentScreen()
		{
			return _current;
		}

		public string GetCurrentScreenName()
		{
			return _current != null ? _current.GetScreenName() : string.Empty;
		}

		public void SwitchTo<T>() where T : BaseScreen
		{
			SwitchTo<T>(null, false, false);
		}

		public void SwitchTo<T>(bool screenObjectIsAboutToBeDestroyed) where T : BaseScreen
		{
			SwitchTo<T>(null, screenObjectIsAboutToBeDestroyed, false);
		}

		public void SwitchTo<T>(Action<BaseScreen> init) where T : BaseScreen
		{
			SwitchTo<T>(init, false, false);
		}

		public void SwitchTo<T>(Action<BaseScreen> init, bool screenObjectIsAboutToBeDestroyed) where T : BaseScreen
		{
			SwitchTo<T>(init, screenObjectIsAboutToBeDestroyed, false);
		}

		// screenObjectIsAboutToBeDestroyed: the call comes from an object of the current screen that
		// goes with it, so the switch waits for the next frame; clearHistory: Back no longer returns.
		public void SwitchTo<T>(Action<BaseScreen> init, bool screenObjectIsAboutToBeDestroyed, bool clearHistory) where T : BaseScreen
		{
			if (!_isSwitchEnabled)
			{
				return;
			}
			if (clearHistory)
			{
				_history.Clear();
			}
			Entry entry = new Entry { Type = typeof(T), Init = init };
			if (screenObjectIsAboutToBeDestroyed)
			{
				_pending = entry;
				return;
			}
			Show(entry, true);
		}

		public void GoBack()
		{
			if (!_isSwitchEnabled)
			{
				return;
			}
			if (_history.Count == 0)
			{
				Show(new Entry { Type = typeof(LandingScreen) }, false);
				return;
			}
			Entry entry = _history[_history.Count - 1];
			_history.RemoveAt(_history.Count - 1);
			Show(entry, false);
		}

		private static string GetPrefabPath(Type type)
		{
			return SCREENS_PATH + type.Name;
		}

		private void Show(Entry entry, bool remember)
		{
			_pending = null;
			BaseScreen previous = _current;
			if (previous != null)
			{
				if (remember && _currentEntry != null && _currentEntry.Type != entry.Type)
				{
					_history.Add(_currentEntry);
				}
				_current = null;
				previous.OnClosed();
				UIElement.manager.Remove(previous);
			}

			BaseScreen screen = (BaseScreen)UIElement.manager.Get(entry.Type, GetPrefabPath(entry.Type));
			Utils.PlaceUnderAndApplyLayer(screen.gameObject, transform);
			_current = screen;
			_currentEntry = entry;
			UpdateBoards(screen);
			if (entry.Init != null)
			{
				entry.Init(screen);
				// A screen with no title of its own sets one in its init (StoreScreen); the others may read their boards from it (UpgradesScreen).
				if (!string.IsNullOrEmpty(screen.TopPanelTitle))
				{
					UpdateBoards(screen);
				}
			}
			if (!screen.HasBackButton)
			{
				_history.Clear();
			}
			UIElement.manager.Activate(screen);
			screen.OnOpened();
		}

		private void UpdateBoards(BaseScreen screen)
		{
			if (TopBoard != null)
			{
				TopBoard.Init(screen.HasBackButton ? (Action)GoBack : null, screen.TopPanelTitle);
			}
			if (BottomBoard != null)
			{
				BottomBoard.Reinit(screen.HasBottomBoard, screen.Play);
				BottomBoard.Select(screen.BottomBoardCategory);
			}
		}

		private void Awake()
		{
			Instance = this;
			if (TopBoard == null)
			{
				TopBoard = CreateBoard<TopBoard>(TOP_BOARD_PATH);
			}
			if (BottomBoard == null)
			{
				BottomBoard = CreateBoard<BottomBoard>(BOTTOM_BOARD_PATH);
			}
		}

		private void Start()
		{
			Type start = _startScreen ?? typeof(LandingScreen);
			_startScreen = null;
			if (_current == null)
			{
				Show(new Entry { Type = start }, false);
			}
			// Back on the menu after a mission: the rate-me question, when that mission asks it, and its one-time offers.
			Env.rateMe.TryToShow();
			Env.play.TryToShowOneTimeOffer();
		}

		private void Update()
		{
			if (_pending != null)
			{
				Show(_pending, true);
			}
		}

		private void OnDestroy()
		{
			if (_current != null)
			{
				_current.OnClosed();
				UIElement.manager.Remove(_current);
				_current = null;
			}
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private T CreateBoard<T>(string path) where T : Component
		{
			GameObject go = Utils.LoadAndInstantiate(path);
			Utils.PlaceUnderAndApplyLayer(go, transform);
			T board = go.GetComponent<T>();
			return board != null ? board : go.AddComponent<T>();
		}
	}
}
