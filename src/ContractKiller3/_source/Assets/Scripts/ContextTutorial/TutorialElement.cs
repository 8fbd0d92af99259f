/*
 * Marks a HUD widget as a tutorial target of a given ItemType. Tutorial steps use it to show,
 * hide, lock and unlock the widget, and it keeps the last applied state in Visible and Locked.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class TutorialElement : MonoBehaviour
    {
        public TutorialElements.ItemType ItemType;
        public UISprite Sprite;
        public UISprite SpriteRect;

        private bool _locked  = false;
        public bool Visible { get { return _visible; } }
        private bool _visible = true;
        public bool Locked { get { return _locked; } }

        public UISprite GetSprite()
        {
            // Falls back to the first UISprite on the object or its children when none is
            // assigned; GetSpriteRect falls back to this in turn.
            return Sprite != null ? Sprite : gameObject.GetComponentInChildren<UISprite>();
        }
        public UISprite GetSpriteRect()
        {
            return SpriteRect != null ? SpriteRect : GetSprite();
        }
        public void SetVisible( bool visible )
        {
            // A weapon switch button whose own visibility component reports it hidden stays hidden
            // even when asked to show, and _visible records the forced value.
            WeaponSwitchButtonVisibility weaponButtonVisibility = gameObject.GetComponent<WeaponSwitchButtonVisibility>();
            if( weaponButtonVisibility != null && !weaponButtonVisibility.Visible )
                visible = false;
            _visible = visible;

            // Uses the HUD visibility component when present; otherwise the GameObject itself is
            // activated or deactivated.
            Zenmetor.ContractKiller3.HUD.HUDElementVisibility hudVisibility = GetComponent<Zenmetor.ContractKiller3.HUD.HUDElementVisibility>();
            if( hudVisibility != null )
                hudVisibility.SetVisibility( visible );
            else
                gameObject.SetActive( visible );
        }
        public void SetLocked( bool locked )
        {
            _locked = locked;
            // Locking disables every collider in the hierarchy, inactive children included, so the
            // widget stops taking input; unlocking re-enables them all.
            Collider[] colliders = GetComponentsInChildren<Collider>( true );
            for ( int i = 0; i < colliders.Length; i++ )
                colliders[i].enabled = locked == false;
        }
    }
}
