using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Types the label's text in, character by character.
	public class UIAnimationTypingText : UIAnimation
	{
		protected UILabel _label;
		protected string _fullText;

		public UIAnimationTypingText Setup(float delay, float duration = 0.5f, EasingType easing = EasingType.Linear)
		{
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override void OnStart()
		{
			if (_label == null)
			{
				_label = GetComponent<UILabel>();
			}
			if (_label != null)
			{
				_fullText = _label.text ?? string.Empty;
			}
		}

		protected override void Apply(float factor)
		{
			if (_label != null && _fullText != null)
			{
				_label.text = GetText(Mathf.Clamp(Mathf.RoundToInt(_fullText.Length * factor), 0, _fullText.Length));
			}
		}

		protected virtual string GetText(int shown)
		{
			return _fullText.Substring(0, shown);
		}

		protected override void OnFinished()
		{
			if (_label != null && _fullText != null)
			{
				_label.text = _fullText;
			}
		}
	}
}
