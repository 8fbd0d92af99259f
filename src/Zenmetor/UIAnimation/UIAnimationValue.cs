using System;
using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Eases a plain value from one number to another and hands each step to a setter
	// (the count-ups and bar fills of UIAnimationPresets).
	public class UIAnimationValue : UIAnimation
	{
		public float from;
		public float to;
		public Action<float> setter;

		public UIAnimationValue Setup(float from, float to, Action<float> setter, float delay, float duration, EasingType easing)
		{
			this.from = from;
			this.to = to;
			this.setter = setter;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void Apply(float factor)
		{
			if (setter != null)
			{
				setter(Mathf.LerpUnclamped(from, to, factor));
			}
		}
	}
}
