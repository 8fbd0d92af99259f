/*
 * Sends MessageBombPlantingStarted when the player clicks this object. It listens to touch
 * messages from Awake until it is destroyed, and on a click it casts a ray from the main camera
 * against the Bomb layer only. The message goes out only when CanBeActivated is true, Activated is
 * false and the ray's first hit is this object's own collider. This class never sets Activated
 * itself.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class Bomb : MonoBehaviour, Message.ISubscriber, MessageTouch.ISubscriber
    {
        public bool Activated;

        public bool CanBeActivated;

        private RaycastHit _hitInfo;

        static int BOMB_MARK_MASK = 1 << LayerMask.NameToLayer("Bomb");

        void Awake()
        {
            GameMessenger.Get<MessageTouch>().Subscribe(this);
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            GameMessenger.Get<MessageTouch>().Unsubscribe(this);
        }

        public void OnTouch(MessageTouch.Type inputType, Vector2 screenPos)
        {
            if (inputType != MessageTouch.Type.Clicked)
            {
                return;
            }

            if (!CanBeActivated || Activated)
            {
                return;
            }

            var ray = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
            // Restricting the ray to the Bomb layer keeps colliders on other layers in front from
            // blocking the hit.
            if (Physics.Raycast(ray, out _hitInfo, float.PositiveInfinity, BOMB_MARK_MASK) &&
                _hitInfo.collider == collider)
            {
                GameMessenger.Get<MessageBombPlantingStarted>().Send();
            }
        }
    }
}
