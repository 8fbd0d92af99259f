using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Fades the alpha of the widget on this object.
	public class UIAnimationAlpha : UIAnimation
	{
		public float from;
		public float to = 1f;

		private UIWidget _widget;

		public UIAnimationAlpha Setup(float from, float to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			this.from = from;
			this.to = to;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void OnStart()
		{
			if (_widget == null)
			{
				_widget = GetComponent<UIWidget>();
			}
		}

		protected override void Apply(float factor)
		{
			if (_widget != null)
			{
				_widget.alpha = Mathf.LerpUnclamped(from, to, factor);
			}
		}
	}
}
