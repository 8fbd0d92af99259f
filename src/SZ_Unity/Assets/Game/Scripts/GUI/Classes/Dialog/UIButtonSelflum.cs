/*
 * Animates a shader self-illumination value on a target while a button is held. The value goes
 * from 1 to the multiplier on press and back to 1 on release. Awake adds a new animation component
 * to the target and keeps any animation already on it as a conflicting one. That older animation
 * is paused while the press animation plays and resumed otherwise.
 */
using UnityEngine;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3 {
public class UIButtonSelflum : MonoBehaviour {
  public GameObject target;
  public float multiplier;
  public float transition;

  private UIAnimationShaderSelflum _animation;
  private UIAnimationShaderSelflum _conflictedAnimation;

  private void OnPress(bool isPressed)
  {
    if(enabled && _animation != null) {
      _animation.Setup(isPressed ? 1f : multiplier, isPressed ? multiplier : 1f, 0, transition, UIAnimation.Interpolators.EasingType.ExponentialOut);
      _animation.Play();

      if(_conflictedAnimation != null) {
        if(_animation.isPlaying) {
          _conflictedAnimation.Pause();
        } else {
          _conflictedAnimation.Resume();
        }
      }
    }
  }

  private void Awake()  {
    if(target != null) {
      _conflictedAnimation = target.gameObject.GetComponent<UIAnimationShaderSelflum>();
      // A separate component is added rather than reusing the existing one, so the press effect
      // does not overwrite the existing animation's settings.
      _animation = target.gameObject.AddComponent<UIAnimationShaderSelflum>();
      _animation.revertMaterialAtTheEnd = false;
    }
  }
}
}
