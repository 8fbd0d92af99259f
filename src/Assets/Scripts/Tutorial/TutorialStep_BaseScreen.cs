/*
 * Generic step that completes once a screen is reported open. OnStart either accepts the current
 * screen at once, or subscribes to BaseScreen.OnScreenOpened and requests a screen of type T. Both
 * paths set _screenOpened and call OnScreenStarted, the hook that subclasses override. OnFinish
 * removes the subscription.
 */
using UnityEngine;

using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
    public class TutorialStep_BaseScreen<T> : TutorialStep where T : BaseScreen
    {
        public TutorialStep_BaseScreen(TutorialData.Step tutorialStep) : 
            base(tutorialStep) {}

        private bool _screenOpened;

        // If true will ignore this step if we're on different screen when onStart called
        protected virtual bool IgnoreIfOnAnotherScreen { get { return false; } }

        protected override void OnPrepare()
        {
            _screenOpened = false;
        }

        protected override void OnStart()
        {
            if(ScreenAlreadyOpened())
            {
                _screenOpened = true;
                OnScreenStarted();
            }
            else
            {
                LoadScreen();
            }
        }

        protected override void OnFinish()
        {
            BaseScreen.OnScreenOpened -= OnScreenOpened;
        }

        protected override bool IsComplete()
        {
            return _screenOpened;
        }

        /// <summary>
        /// Any screen opened while subscribed counts, not only T, and the handler stays attached
        /// until OnFinish.
        /// </summary>
        private void OnScreenOpened(BaseScreen screen)
        {
            _screenOpened = true;
            OnScreenStarted();
        }

        protected virtual void OnScreenStarted()
        {
            
        }

        private bool ScreenAlreadyOpened()
        {
            // Only the Menu scene can already hold an open screen. There, IgnoreIfOnAnotherScreen
            // makes whatever screen is current count as opened. In any other scene this returns
            // false and the screen is loaded.
            if (Application.loadedLevelName == "Menu")
            {
                if (IgnoreIfOnAnotherScreen)
                    return true;

                return ScreensManager.Instance.GetCurrentScreen() is T;
            }

            return false;
        }

        private void LoadScreen()
        {
            // Subscribes before switching so that an open event raised during the switch is not
            // missed. Without a ScreensManager instance, T is queued as the starting screen and
            // the menu scene is loaded.
            BaseScreen.OnScreenOpened += OnScreenOpened;
            if (ScreensManager.Instance)
                ScreensManager.Instance.SwitchTo<T>();
            else
            {
                ScreensManager.StartFrom<T>();
                LevelLoader.LoadMenu();
            }
        }
    }
}// namespace
