using System;

namespace Zenmetor.UIAnimation.Interpolators
{
	// Penner easing equations: t = elapsed, b = begin, c = change, d = duration.
	public static class Easing
	{
		public delegate float Interpolator(float t, float b, float c, float d);

		public static Interpolator GetInterpolator(EasingType type)
		{
			switch (type)
			{
				case EasingType.CircularIn: return circIn;
				case EasingType.CircularOut: return circOut;
				case EasingType.ExponentialOut: return expoOut;
				case EasingType.BounceInOut: return bounceInOut;
				case EasingType.BackIn: return backIn;
				default: return linear;
			}
		}

		public static float Interpolate(EasingType type, float factor)
		{
			return GetInterpolator(type)(factor, 0f, 1f, 1f);
		}

		public static float linear(float t, float b, float c, float d)
		{
			return c * t / d + b;
		}

		public static float circIn(float t, float b, float c, float d)
		{
			t /= d;
			return -c * ((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f) + b;
		}

		public static float circOut(float t, float b, float c, float d)
		{
			t = t / d - 1f;
			return c * (float)Math.Sqrt(Math.Max(0f, 1f - t * t)) + b;
		}

		public static float expoOut(float t, float b, float c, float d)
		{
			return t >= d ? b + c : c * (1f - (float)Math.Pow(2, -10 * t / d)) + b;
		}

		public static float backIn(float t, float b, float c, float d)
		{
			const float s = 1.70158f;
			t /= d;
			return c * t * t * ((s + 1f) * t - s) + b;
		}

		public static float bounceOut(float t, float b, float c, float d)
		{
			t /= d;
			if (t < 1f / 2.75f)
			{
				return c * (7.5625f * t * t) + b;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return c * (7.5625f * t * t + 0.75f) + b;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return c * (7.5625f * t * t + 0.9375f) + b;
			}
			t -= 2.625f / 2.75f;
			return c * (7.5625f * t * t + 0.984375f) + b;
		}

		public static float bounceInOut(float t, float b, float c, float d)
		{
			if (t < d / 2f)
			{
				return (c - bounceOut(d - t * 2f, 0f, c, d)) * 0.5f + b;
			}
			return bounceOut(t * 2f - d, 0f, c, d) * 0.5f + c * 0.5f + b;
		}
	}
}
