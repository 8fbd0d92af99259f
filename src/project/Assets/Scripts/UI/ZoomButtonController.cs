/*
 * Shows the zoom button only when the new weapon has a scope; while a tutorial is in progress, the
 * button's TutorialElement must also be visible.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class ZoomButtonController : MonoBehaviour, Message.ISubscriber, MessagePlayerWeaponChangeStarted.ISubscriber
    {
        public void Awake()
        {
            GameMessenger.Get<MessagePlayerWeaponChangeStarted>().Subscribe(this);            
        }

        public void OnDestroy()
        {
            GameMessenger.Get<MessagePlayerWeaponChangeStarted>().Unsubscribe(this);
        }

        #region Implementation of MessagePlayerWeaponChangeStarted.ISubscriber

        public void OnPlayerWeaponChangeStarted(PlayerWeapon newWeapon)
        {
            var haveZoom = newWeapon != null && newWeapon.have_scope;

            if (TutorialProps.InProgress)
            {
                var te = GetComponent<TutorialElement>();
                // The tutorial can only narrow visibility: &= keeps the value false when the
                // weapon has no scope.
                haveZoom &= te.Visible;
            }

            // A null weapon also hides the button.
            gameObject.SetActive(haveZoom);
        }

        #endregion
    }
}
