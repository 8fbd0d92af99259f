/*
 * Modal with a title, a scrolling message body and a single OK button. Create sizes the message's
 * collider to the label so the whole text area can be dragged inside the scroll view. Tapping OK
 * runs the caller's callback and then destroys the dialog.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
public class ScrollableDialog : ModalDialogContent {
  private static readonly string RESOURCE_PATH = "GUI/Common/Prefabs/ScrollableDialog";

  public LabelLocalization Title;
  public LabelLocalization Message;
  public UIScrollView ScrollView;

  [HideInInspector]
  public System.Action OnOk;

  public override bool IsScaleAnimationEnabled() {
    return false;
  }

  public static ScrollableDialog Create(string title, string message, System.Action onOk) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as ScrollableDialog;
    dialog.Title.nonLocalizedText = title;
    dialog.Message.nonLocalizedText = message;

    UILabel messageLabel = dialog.Message.GetComponent<UILabel>();
    BoxCollider col = dialog.Message.GetComponent<BoxCollider>();

    // The box matches the label size, and its centre is moved half the label height below the
    // origin. For example, a height of 400 gives a centre y of -200, so the box spans from 0 down
    // to -400.
    col.size = new Vector3(messageLabel.width, messageLabel.height);
    Vector3 vec = col.center;
    vec.y = -(messageLabel.height/2f);
    col.center = vec;

    // The static flag is set before Refresh so the panel rebuilds with it applied.
    dialog.ScrollView.panel.widgetsAreStatic = true;
    dialog.ScrollView.panel.Refresh();

    dialog.OnOk = onOk;
    dialog.Init();
    return dialog;
  }

  public void OnOKTapped(){
    LangUtils.InvokeEvent(OnOk);
    Destroy();
  }
}
}
