/*
 * On press, plays a short flash on a target label. Its alpha and a horizontal outline both rise
 * and fall along curves that peak mid-way. speedFactor divides both durations; with the default
 * 1.5, the alpha tween lasts about 0.17 and the outline about 0.23.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
public class UIButtonLabelOutline : MonoBehaviour {
  public UILabel target;
  public float outlineX = 50f;
  public float speedFactor = 1.5f;

  private void OnPress(bool isPressed)
  {
    // Releases are ignored, and a new press is ignored while an outline tween is still running on
    // the label, so overlapping flashes do not restart it.
    if(enabled && isPressed && target != null && !TweenLabelOutline.IsRunning(target.gameObject)) {
      var tweenAlpha = TweenAlpha.Begin(target.gameObject, 0.25f / speedFactor, 0.15f);
      tweenAlpha.from = target.color.a;
      tweenAlpha.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1f, 1f, 1f), new Keyframe(1f, 0));
      Color color = target.color;
      color.a = 0.2f;
      var tweenLabelOutline = TweenLabelOutline.Begin(target.gameObject, 0.35f / speedFactor, new Vector2(outlineX, 0), color);
      tweenLabelOutline.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1f), new Keyframe(1f, 0));
      tweenLabelOutline.style = UITweener.Style.Once;
      tweenLabelOutline.method = UITweener.Method.EaseOut;
    }
  }
}
}
