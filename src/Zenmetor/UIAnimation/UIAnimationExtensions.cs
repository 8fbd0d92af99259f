using System;
using UnityEngine;

namespace Zenmetor.UIAnimation
{
	public static class UIAnimationExtensions
	{
		public static void ForEachUIAnimation(this Component component, Action<UIAnimation> action)
		{
			foreach (UIAnimation a in component.GetComponents<UIAnimation>())
			{
				action(a);
			}
		}
	}
}
