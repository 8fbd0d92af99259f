using UnityEngine;

namespace Zenmetor.ContractKiller3 {
// The result dialog's brag field: when bragging is on, the player may type a line that is sent to
// the defeated player as a defense-brag mail.
public class BragInput : MonoBehaviour {
  public UIInput Input;

  public bool IsEnabled { get; private set; }
  public bool WasSelected { get; private set; }

  public void SetupBragInput(bool enabled) {
    IsEnabled = enabled;
    WasSelected = false;
    Input.value = string.Empty;
    gameObject.SetActive(enabled);
  }

  public void Submit() {
    Env.play.SendDefenseBragMail(Input.value);
  }

  void Update() {
    if (Input.isSelected) {
      WasSelected = true;
    }
  }
}
}
