using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Moves the object's local position from one absolute point to another.
	public class UIAnimationMoveAbsolute : UIAnimation
	{
		public Vector3 from;
		public Vector3 to;

		public UIAnimationMoveAbsolute Setup(Vector3 from, Vector3 to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			this.from = from;
			this.to = to;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void Apply(float factor)
		{
			transform.localPosition = Vector3.LerpUnclamped(from, to, factor);
		}
	}
}
