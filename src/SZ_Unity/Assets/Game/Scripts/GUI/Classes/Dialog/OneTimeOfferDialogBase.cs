/*
 * Base for the one-time offer popups. SetOffer stores the offer and fills the title. The close
 * button asks for yes/no confirmation, and only "yes" destroys the dialog. Destroy reports the
 * stored offer id to Env.offers before the base teardown, so SetOffer has to run before any
 * Destroy.
 */
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3 {
public abstract class OneTimeOfferDialogBase : ModalDialogContent {
  public LabelLocalization Title;

  private Model.OneTimeOfferRef _offer = null;

  public void OnClosePressed() {
    StandardDialog.CreateYesNo(Strings.GetString("LID_ONE_TIME_OFFER_CLOSING_CONFIRMATION_TITLE"), Strings.GetString("LID_ONE_TIME_OFFER_CLOSING_CONFIRMATION_MESSAGE"), () => {
        Destroy();
      }, null);
  }

  public override void Destroy() {
    Env.offers.OnOneTimeOfferPopupClosed(_offer.id);
    base.Destroy();
  }

  protected virtual void SetOffer(Model.OneTimeOfferRef offer) {
    _offer = offer;
    Title.nonLocalizedText = Strings.GetString(offer.lid_title);
  }
}
}
