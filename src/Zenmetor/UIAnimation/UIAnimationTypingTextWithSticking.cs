using UnityEngine;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.UIAnimation
{
	// Types the text in; the next characters (a stick of stickLength x the text) show scrambled
	// ahead of the typed part until they stick in place.
	public class UIAnimationTypingTextWithSticking : UIAnimationTypingText
	{
		private const string Glyphs = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789#$%&";

		public float stickLength = 0.2f;
		public float stickAlpha = 1f;

		public UIAnimationTypingTextWithSticking Setup(float delay, float stickLength, float duration = 0.5f, float stickAlpha = 1f, EasingType easing = EasingType.Linear)
		{
			this.stickLength = stickLength;
			this.stickAlpha = stickAlpha;
			SetTiming(delay, duration, easing);
			return this;
		}

		protected override string GetText(int shown)
		{
			int stick = Mathf.Min((int)System.Math.Ceiling(_fullText.Length * stickLength), _fullText.Length - shown);
			if (stick <= 0 || stickAlpha <= 0f)
			{
				return _fullText.Substring(0, shown);
			}
			char[] scrambled = new char[stick];
			for (int i = 0; i < stick; i++)
			{
				char c = _fullText[shown + i];
				scrambled[i] = char.IsWhiteSpace(c) ? c : Glyphs[Random.Range(0, Glyphs.Length)];
			}
			return _fullText.Substring(0, shown) + new string(scrambled);
		}
	}
}
