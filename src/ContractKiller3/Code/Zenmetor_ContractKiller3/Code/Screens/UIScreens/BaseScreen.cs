/*
 * Base for UI screens: subclasses supply the top panel title and bottom board category, and may
 * override caching, bottom board and back button. OnOpened notifies playhaven, activates the
 * tutorial HUD if one is assigned and raises the static OnScreenOpened event; OnClosed deactivates
 * that HUD.
 */
using System;
using Zenmetor;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3
{
    public abstract class BaseScreen : UIElement
    {
        /// <summary>
        /// Static, so a single subscription receives every screen that opens.
        /// </summary>
        public static event Action<BaseScreen> OnScreenOpened;

        public TutorialHUD TutorialHUD = null;

        public abstract string TopPanelTitle { get; }

        public abstract BottomBoard.Category BottomBoardCategory { get; }

        public override bool IsCached()
        {
            return false;
        }

        public virtual void OnOpened()
        {
            Env.playhaven.NextPlayhavenOnGUI();
            if (this.TutorialHUD != null)
            {
                this.TutorialHUD.Activate();
            }

            if(OnScreenOpened != null)
            {
                OnScreenOpened(this);
            }
        }

        public virtual void OnClosed()
        {
            if (this.TutorialHUD != null)
            {
                this.TutorialHUD.Deactivate();
            }
        }

        public virtual string GetScreenName()
        {
            // Strips the namespace and every "Screen" in the type name:
            // "Zenmetor.ContractKiller3.BigPlatesStoreScreen" becomes "BigPlatesStore".
            return GetType().ToString().Replace("Zenmetor.ContractKiller3.", string.Empty).Replace("Screen", string.Empty);
        }

        public virtual Action Play
        {
            get { return null; }
        }

        public virtual bool HasBottomBoard // will be overridden in specific case (upgrading and loading screens, and so on)
        {
            get { return true; }
        }

        public virtual bool HasBackButton // will be overridden in specific case (upgrading and loading screens, and so on)
        {
            // A screen gets a back button when it has no bottom board or its category is None; for
            // example, BigPlatesStoreScreen returns false for HasBottomBoard.
            get { return !HasBottomBoard || BottomBoardCategory == BottomBoard.Category.None; }
        }
    }
}
