// Stand-in for TweenLabelOutline, the game maker's NGUI tween (not stock NGUI): tweens the outline
// (effectDistance, effectColor) of the object's UILabel.
using UnityEngine;

public class TweenLabelOutline : UITweener
{
	public Vector2 fromDistance;
	public Vector2 toDistance;
	public Color fromColor;
	public Color toColor;

	protected override void OnUpdate(float factor)
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.effectDistance = Vector2.Lerp(fromDistance, toDistance, factor);
			label.effectColor = Color.Lerp(fromColor, toColor, factor);
		}
	}

	public static TweenLabelOutline Begin(GameObject go, float duration, Vector2 distance, Color color)
	{
		TweenLabelOutline comp = Begin<TweenLabelOutline>(go, duration);
		UILabel label = go.GetComponent<UILabel>();
		comp.fromDistance = label != null ? label.effectDistance : Vector2.zero;
		comp.fromColor = label != null ? label.effectColor : Color.black;
		comp.toDistance = distance;
		comp.toColor = color;
		if (duration <= 0f)
		{
			comp.Finish();
		}
		return comp;
	}

	public static bool IsRunning(GameObject go)
	{
		TweenLabelOutline comp = go.GetComponent<TweenLabelOutline>();
		return comp != null && comp.enabled;
	}
}
