// Stand-in for NGUI's UITweener (Tasharen NGUI): moves a value from `from` to `to` over `duration` in Update;
// fires onFinished when a Once tween ends. Like NGUI's default (ignoreTimeScale), it runs on unscaled time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.enabled = true;
		return comp;
	}

	// Begin with no duration: the target value at once.
	protected void Finish()
	{
		Sample(1f);
		enabled = false;
	}

	void Update()
	{
		mFactor += duration > 0f ? mDirection * Time.unscaledDeltaTime / duration : 1f;
		if (style == Style.Loop && mFactor > 1f)
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style == Style.Once && mFactor >= 1f)
		{
			Sample(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Sample(mFactor);
	}

	void Sample(float factor)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
		{
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(0.5f * Mathf.PI * val);
		}
		else if (method == Method.EaseInOut)
		{
			val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val);
	}

	protected abstract void OnUpdate(float factor);
}
