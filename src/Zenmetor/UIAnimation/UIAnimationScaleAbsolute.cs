using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Scales the object's local scale from one absolute value to another.
	public class UIAnimationScaleAbsolute : UIAnimation
	{
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		public UIAnimationScaleAbsolute Setup(float from, float to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			return Setup(new Vector3(from, from, from), new Vector3(to, to, to), delay, duration, easing);
		}

		public UIAnimationScaleAbsolute Setup(Vector2 from, Vector2 to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			return Setup(new Vector3(from.x, from.y, 1f), new Vector3(to.x, to.y, 1f), delay, duration, easing);
		}

		private UIAnimationScaleAbsolute Setup(Vector3 from, Vector3 to, float delay, float duration, EasingType easing)
		{
			this.from = from;
			this.to = to;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void Apply(float factor)
		{
			transform.localScale = Vector3.LerpUnclamped(from, to, factor);
		}
	}
}
