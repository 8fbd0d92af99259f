using System;
using System.Collections.Generic;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Calls actions when the animation passes given points of its course (0 = start, 1 = end).
	public class UIAnimationEvents : UIAnimation
	{
		private readonly List<KeyValuePair<float, Action>> _events = new List<KeyValuePair<float, Action>>();
		private float _last;

		public UIAnimationEvents AddEvent(float at, Action action)
		{
			_events.Add(new KeyValuePair<float, Action>(at, action));
			return this;
		}

		public UIAnimationEvents Setup(float delay, float duration, EasingType easing = EasingType.Linear)
		{
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void OnStart()
		{
			_last = -1f;
		}

		protected override void Apply(float factor)
		{
			foreach (KeyValuePair<float, Action> e in _events.ToArray())
			{
				if (e.Key > _last && e.Key <= factor && e.Value != null)
				{
					e.Value();
				}
			}
			_last = factor;
		}
	}
}
