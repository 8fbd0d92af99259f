/*
 * Base class for dialog bodies. It holds the link to its ModalDialog wrapper and routes
 * registration, showing, hiding and removal through the wrapper and Singleton.Instance. Subclasses
 * create themselves through ModalDialog.CreateFrom and then call Init. They may also turn off the
 * scale-in animation or react when it ends.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public abstract class ModalDialogContent : MonoBehaviour
    {
        /// <summary>
        /// Optional GameObjectOwner used for scale animation 
        /// </summary>
        public GameObject ScaleAnimationTarget;

        /// <summary>
        /// Set at runtime by ModalDialog.SetContent. IsVisible, Init, Show and Hide use it
        /// directly, so it must be set before any of them is called.
        /// </summary>
        [HideInInspector]
        public ModalDialog Parent;


        public bool IsVisible()
        {
            return Parent.gameObject.activeSelf;
        }

        public virtual void Init()
        {
            Singleton.Instance.AddDialog(Parent);
        }

        public virtual void Show()
        {
            Parent.Show();
        }

        public virtual void Hide()
        {
            Parent.Hide();
        }

        public virtual bool IsScaleAnimationEnabled()
        {
            return true;
        }

        public virtual void PlayShowAnimations()
        {
            // Adds an alpha animation only if one is missing, and marks it to remove itself when
            // it finishes.
            Zenmetor.UIAnimation.UIAnimationAlphaPanel alphaAnim = NGUITools.AddMissingComponent<Zenmetor.UIAnimation.UIAnimationAlphaPanel>(gameObject).Setup(0, 1, 0, 0.3f);
            alphaAnim.destroyOnFinish = true;
            alphaAnim.SetSkipFrame(3);
            alphaAnim.lod = 1;
            alphaAnim.Play();

            // If target is not provided, then take a local one
            GameObject targetObject = ScaleAnimationTarget != null ? ScaleAnimationTarget : gameObject;
            // Subclasses such as NewBattleLogDialog return false from IsScaleAnimationEnabled to
            // keep only the fade.
            if (targetObject != null && IsScaleAnimationEnabled())
            {
                // play scale animation for self
                Zenmetor.UIAnimation.UIAnimationScaleAbsolute scaleAnim = NGUITools.AddMissingComponent<Zenmetor.UIAnimation.UIAnimationScaleAbsolute>(targetObject).Setup(0.01f, 1f, 0f, 0.3f, Zenmetor.UIAnimation.Interpolators.EasingType.CircularOut);
                // Unlike the alpha component, the scale component stays after it finishes, so a
                // later show reuses it through AddMissingComponent.
                scaleAnim.destroyOnFinish = false;
                scaleAnim.SetSkipFrame(3);
                scaleAnim.lod = 1;
                scaleAnim.Play(ShowScaleAnimationFinished);
            }
        }

        public virtual void ShowScaleAnimationFinished()
        {
        }

        /// <summary>
        /// If a wrapper exists, this unregisters the wrapper from Singleton.Instance and destroys
        /// it; the content goes with it as a child. Without a wrapper, only this object is
        /// destroyed.
        /// </summary>
        public virtual void Destroy()
        {
            if (Parent != null)
            {
                Singleton.Instance.RemoveDialog(Parent);
                Parent.Destroy();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
