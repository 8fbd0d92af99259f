/*
 * General modal with a title, a message and one of three button groups: OK, OK/Cancel or Yes/No.
 * Create fills the text and hides all groups. Each variant then stores its callbacks and shows
 * exactly one group, and the label variants rename buttons in the shown group. Each tap handler
 * invokes its stored callback, if any, and then destroys the dialog.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
public class StandardDialog : ModalDialogContent {
  private static readonly string RESOURCE_PATH = "GUI/Common/Prefabs/StandardDialog";

  public LabelLocalization Title;
  public LabelLocalization Message;
  public GameObject OkGroup;
  public GameObject OkCancelGroup;
  public GameObject YesNoGroup;

  [HideInInspector]
  public System.Action OnOk;
  [HideInInspector]
  public System.Action OnCancel;
  [HideInInspector]
  public System.Action OnYes;
  [HideInInspector]
  public System.Action OnNo;

  /// <summary>
  /// With every button group hidden, a dialog from this method alone has no buttons.
  /// </summary>
  public static StandardDialog Create(string title, string message) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as StandardDialog;
    dialog.Title.nonLocalizedText = title;
    dialog.Message.nonLocalizedText = message;
    dialog.OkGroup.SetActive(false);
    dialog.OkCancelGroup.SetActive(false);
    dialog.YesNoGroup.SetActive(false);
    dialog.Init();
    return dialog;
  }

  public static StandardDialog CreateOK(string title, string message, System.Action onOk) {
    var dialog = Create(title, message);
    dialog.OnOk = onOk;
    dialog.OkGroup.SetActive(true);
    dialog.OkCancelGroup.SetActive(false);
    // The OK label is reset to LID_OK here, and CreateWithButton overwrites it afterwards with its
    // own text id.
    dialog.YesNoGroup.SetActive(false); dialog.OkGroup.GetComponentInChildren<LabelLocalization>().localizedText = new Localization.LocalizedString("LID_OK");
    return dialog;
  }

  /// <summary>
  /// Reuses the OK layout and its callback; only the button's localized text id changes.
  /// </summary>
  public static StandardDialog CreateWithButton(string title, string message, System.Action onButton, string buttonTextId)
  {
      var dialog = CreateOK(title, message, onButton);               
      dialog.OkGroup.GetComponentInChildren<LabelLocalization>().localizedText = new Localization.LocalizedString(buttonTextId);
      return dialog;
  }

  public static StandardDialog CreateOKCancel(string title, string message, System.Action onOk, System.Action onCancel) {
    var dialog = Create(title, message);
    dialog.OnOk = onOk;
    dialog.OnCancel = onCancel;
    dialog.OkGroup.SetActive(false);
    dialog.OkCancelGroup.SetActive(true);
    dialog.YesNoGroup.SetActive(false);
    return dialog;
  }

  public static StandardDialog CreateYesNo(string title, string message, System.Action onYes, System.Action onNo) {
    var dialog = Create(title, message);
    dialog.OnYes = onYes;
    dialog.OnNo = onNo;
    dialog.OkGroup.SetActive(false);
    dialog.OkCancelGroup.SetActive(false);
    dialog.YesNoGroup.SetActive(true);
    return dialog;
  }

  public static StandardDialog CreateTwoButton(string title, string message, System.Action onYes, System.Action onNo, string yesButtonText, string noButtonText) {
    var dialog = Create(title, message);
    dialog.OnYes = onYes;
    dialog.OnNo = onNo;
    dialog.OkGroup.SetActive(false);
    dialog.OkCancelGroup.SetActive(false);
    dialog.YesNoGroup.SetActive(true);
    // The buttons are found by the child names "ButtonYes" and "ButtonNo". If a button is missing,
    // its label change is skipped. The given texts are set directly on the UILabel rather than as
    // localization ids.
    Transform goYes = dialog.YesNoGroup.transform.Find("ButtonYes");
    if(goYes != null) {
      goYes.GetComponentInChildren<UILabel>().text = yesButtonText; 
    }  
    Transform goNo = dialog.YesNoGroup.transform.Find("ButtonNo");
    if(goNo != null) {
      goNo.GetComponentInChildren<UILabel>().text = noButtonText;   
    }    
     
    return dialog;
  }

  /// <summary>
  /// The callback runs before Destroy, while the dialog still exists.
  /// </summary>
  public void OnYesTapped(){
    LangUtils.InvokeEvent(OnYes);
    Destroy();
  }

  public void OnNoTapped(){
    LangUtils.InvokeEvent(OnNo);
    Destroy();
  }

  public void OnOKTapped(){
    LangUtils.InvokeEvent(OnOk);
    Destroy();
  }

  public void OnCancelTapped(){
    LangUtils.InvokeEvent(OnCancel);
    Destroy();
  }
}
}
