using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Brings the object to its own place ("here", its first local position) from an offset.
	public class UIAnimationMoveHere : UIAnimation
	{
		public Vector2 offset;

		private bool _hereKnown;
		private Vector3 _here;

		public UIAnimationMoveHere Setup(float offsetX, float offsetY, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			offset = new Vector2(offsetX, offsetY);
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void OnStart()
		{
			if (!_hereKnown)
			{
				_here = transform.localPosition;
				_hereKnown = true;
			}
		}

		protected override void Apply(float factor)
		{
			Vector3 start = _here + new Vector3(offset.x, offset.y, 0f);
			transform.localPosition = Vector3.LerpUnclamped(start, _here, factor);
		}
	}
}
