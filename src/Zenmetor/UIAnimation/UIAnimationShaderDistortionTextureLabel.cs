using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Animates the distortion strength of the label's shader (kept in value): from, to peak, back.
	public class UIAnimationShaderDistortionTextureLabel : UIAnimation
	{
		public float from;
		public float to = 1f;
		public float value;

		public UIAnimationShaderDistortionTextureLabel Setup(float delay)
		{
			delayAfterStart = delay;
			return this;
		}

		protected override void Apply(float factor)
		{
			value = Mathf.LerpUnclamped(from, to, 1f - Mathf.Abs(2f * factor - 1f));
		}

		protected override void OnFinished()
		{
			value = from;
		}
	}
}
