/*
 * Wraps a dialog's content prefab in a new GameObject that carries a UIPanel and this component,
 * and forwards show, hide and animation calls. CreateFrom instantiates the content, links it back
 * through Parent and reparents it under the wrapper. The content's Init then registers the wrapper
 * with Singleton.Instance, and Show and Hide delegate to that same object.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    /// <summary>
    /// System GameObject that wraps a ModalDialogContent and handles all the display logic.
    /// All UIPanels of the Dialog are located under this GameObjectOwner to enshure a proper sorting
    /// </summary>
    public class ModalDialog : MonoBehaviour
    {
        public enum BackgroundType
        {
            /// <summary>
            /// Requested backdrop. ModalDialogsParentWithBlur reads it, and there Default means
            /// "use that parent's DefaultBG setting".
            /// </summary>
            Default = 0,
            Shadow = 1,
            Blur = 2,
        }

        public BackgroundType BGType { get; private set; }

        private ModalDialogContent _content;

        public static ModalDialogContent CreateFrom(string contentPath)
        {
            return CreateFrom(contentPath, BackgroundType.Default);
        }

        /// <summary>
        /// Returns the content component rather than the wrapper, so callers cast it to their own
        /// dialog type. The wrapper is reached through the content's Parent.
        /// </summary>
        public static ModalDialogContent CreateFrom(string contentPath, BackgroundType bgType)
        {
            GameObject parent = new GameObject("ModalDialog");
            parent.AddComponent<UIPanel>();
            ModalDialog dialog = parent.AddComponent<ModalDialog>();
            GameObject content = Utils.LoadAndInstantiate(contentPath);
            ModalDialogContent dialogContent = content.GetComponent<ModalDialogContent>();

            dialog.BGType = bgType;
            // SetContent must run here so that content.Parent is set before the caller invokes
            // Init, which hands Parent to the dialog manager.
            dialog.SetContent(dialogContent);

            return dialogContent;
        }

        public void Show()
        {
            Singleton.Instance.ShowDialog(this);
        }

        public void Hide()
        {
            Singleton.Instance.HideDialog(this);
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void PlayShowAnimations()
        {
            _content.PlayShowAnimations();
        }

        private void SetContent(ModalDialogContent content)
        {
            _content = content;
            _content.Parent = this;

            // Places the content under the wrapper and applies the wrapper's layer, so the
            // content's panels sort together with this dialog.
            Utils.PlaceUnderAndApplyLayer(_content.gameObject, transform);
        }
    }
}
