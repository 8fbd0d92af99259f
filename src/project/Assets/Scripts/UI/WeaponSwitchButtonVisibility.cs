/*
 * Shows or hides its object according to weapon-switch visibility messages and exposes the last
 * value received through Visible. The flag starts false in Awake, and the subscription lasts until
 * OnDestroy, so messages still arrive while the object is inactive.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{    
    public class WeaponSwitchButtonVisibility : MonoBehaviour, Message.ISubscriber,
    MessageWeaponSwitchButtonVisibility.ISubscriber
    {
        private bool _visible;
        public bool Visible { get { return _visible; } }

        #region MonoBehaviour

        private void Awake()
        {
            _visible = false;
            GameMessenger.Get<MessageWeaponSwitchButtonVisibility>().Subscribe(this);
        }

        private void OnDestroy()
        {
            GameMessenger.Get<MessageWeaponSwitchButtonVisibility>().Unsubscribe(this);
        }

        #endregion

        #region MessageWeaponSwitchButtonVisibility.ISubscriber

        public void OnWeaponSwitchButtonVisibility(bool visible)
        {
            _visible = visible;
            gameObject.SetActive(visible);
        }

        #endregion
    }
}
