using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Fades the alpha of the UIPanel on this object (added if missing).
	public class UIAnimationAlphaPanel : UIAnimation
	{
		public float from;
		public float to = 1f;

		private UIPanel _panel;

		public UIPanel panel
		{
			get
			{
				if (_panel == null)
				{
					_panel = GetComponent<UIPanel>();
					if (_panel == null)
					{
						_panel = gameObject.AddComponent<UIPanel>();
					}
				}
				return _panel;
			}
		}

		public UIAnimationAlphaPanel Setup(float from, float to, float delay = 0f, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			this.from = from;
			this.to = to;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void Apply(float factor)
		{
			panel.alpha = Mathf.LerpUnclamped(from, to, factor);
		}
	}
}
