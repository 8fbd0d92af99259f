using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Animates the self-illumination multiplier of the widget's shader (kept in value).
	public class UIAnimationShaderSelflum : UIAnimation
	{
		public float from = 1f;
		public float to = 1f;
		public bool revertMaterialAtTheEnd = true;
		public float value = 1f;

		public UIAnimationShaderSelflum Setup(float from, float to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			this.from = from;
			this.to = to;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void Apply(float factor)
		{
			value = Mathf.LerpUnclamped(from, to, factor);
		}

		protected override void OnFinished()
		{
			if (revertMaterialAtTheEnd)
			{
				value = 1f;
			}
		}
	}
}
