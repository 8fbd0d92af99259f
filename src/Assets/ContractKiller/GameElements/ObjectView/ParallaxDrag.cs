/*
 * Moves this object each late frame by a multiple of another transform's local position, which
 * gives a parallax drift while the owner is dragged.
 */
using Zenmetor.ContractKiller3.Rendering;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class ParallaxDrag : MonoBehaviour
    {
        public Transform OffsetOwner;
        public float Ratio;

        private Vector3 _offset;

        private void LateUpdate()
        {
            // The position is recomputed only when the owner's local position has changed since
            // the last recompute, and _offset caches that position.
            if (OffsetOwner.transform.localPosition != _offset)
            {
                _offset = OffsetOwner.transform.localPosition;
                float correctRatio = Ratio;
                if (transform.IsChildOf(OffsetOwner.transform))
                {
                    // A child already inherits the owner's movement, so one unit is taken off the
                    // ratio. For example, Ratio 0.3 becomes -0.7, which nets 0.3 of the owner's
                    // offset, ignoring rotation and scale.
                    correctRatio -= 1;
                }

                Vector3 position = transform.localPosition; 
                {
                    position = OffsetOwner.localPosition * correctRatio;
                }                 
                transform.localPosition = position;
            }

        }

    }
}
