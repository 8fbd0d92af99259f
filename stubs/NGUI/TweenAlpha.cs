// Stand-in for NGUI's TweenAlpha (Tasharen NGUI): tweens the alpha of the object's widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set
		{
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
			}
			return mRect;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Finish();
		}
		return comp;
	}
}
