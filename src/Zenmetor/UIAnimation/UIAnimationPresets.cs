using System;
using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Ready-made animations the screens use: counting labels, filling bars, typing texts, blinks.
	public static class UIAnimationPresets
	{
		private const float CountDuration = 1f;
		private const string TutorialBlinkId = "tutorial_blinking";

		public static void SetCountAndAnimate(this LabelLocalization label, int value, Func<float, string> format)
		{
			SetCountAndAnimate(label, value, 0f, CountDuration, format);
		}

		public static void SetCountAndAnimate(LabelLocalization label, int value, float delay)
		{
			SetCountAndAnimate(label, value, delay, CountDuration, null);
		}

		public static void SetCountAndAnimate(LabelLocalization label, int value, float delay, Func<float, string> format)
		{
			SetCountAndAnimate(label, value, delay, CountDuration, format);
		}

		public static void SetCountAndAnimate(LabelLocalization label, int value, float delay, float duration, Func<float, string> format)
		{
			if (format == null)
			{
				format = f => Mathf.RoundToInt(f).ToString();
			}
			UIAnimationValue anim = label.GetComponent<UIAnimationValue>();
			float from = anim != null ? anim.to : value;
			if (anim == null)
			{
				anim = label.gameObject.AddComponent<UIAnimationValue>();
			}
			anim.Setup(from, value, f => label.nonLocalizedText = format(Mathf.Round(f)), delay, duration, EasingType.CircularOut).ForcePlay();
		}

		public static void SetValueAndAnimate(UISlider slider, float value)
		{
			SetValueAndAnimate(slider, value, 0f, 0.5f);
		}

		public static void SetValueAndAnimate(UISlider slider, float value, float delay, float duration)
		{
			UIAnimationValue anim = slider.GetComponent<UIAnimationValue>();
			if (anim == null)
			{
				anim = slider.gameObject.AddComponent<UIAnimationValue>();
			}
			anim.Setup(slider.value, value, f => slider.value = f, delay, duration, EasingType.CircularOut).ForcePlay();
		}

		public static void SetTextAndAnimate(LabelLocalization label, string text, float duration, float delay, float stickLength = 0.2f)
		{
			label.nonLocalizedText = text;
			UIAnimationTypingTextWithSticking anim = label.GetComponent<UIAnimationTypingTextWithSticking>();
			if (anim == null)
			{
				anim = label.gameObject.AddComponent<UIAnimationTypingTextWithSticking>();
			}
			anim.Setup(delay, stickLength, duration).ForcePlay();
		}

		public static UIAnimationShaderDistortionTextureLabel SetupPresetSmallBlink(UIAnimationShaderDistortionTextureLabel anim)
		{
			anim.from = 0f;
			anim.to = 0.3f;
			anim.duration = 0.4f;
			anim.easing = EasingType.Linear;
			return anim;
		}

		public static void StartTutorialBlinking(UIWidget widget)
		{
			UIAnimationAlpha anim = widget.gameObject.AddComponent<UIAnimationAlpha>();
			anim.id = TutorialBlinkId;
			anim.Setup(1f, 0.3f, 0f, 0.5f, EasingType.Linear).SetLoopParameters(true).ForcePlay();
		}

		public static void StopTutorialBlinking(UIWidget widget)
		{
			foreach (UIAnimationAlpha anim in widget.GetComponents<UIAnimationAlpha>())
			{
				if (anim.id == TutorialBlinkId)
				{
					anim.Stop();
					UnityEngine.Object.Destroy(anim);
				}
			}
			widget.alpha = 1f;
		}
	}
}
