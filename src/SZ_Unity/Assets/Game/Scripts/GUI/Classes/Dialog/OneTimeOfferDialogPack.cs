/*
 * Shows a one-time offer for an item pack. SetOffer looks up the offer's store item as a pack and
 * creates a pack content plate under PackOffset. The plate's callback logs the analytics click and
 * then closes the dialog, which also reports the offer as closed.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
public class OneTimeOfferDialogPack : OneTimeOfferDialogBase {
  private static readonly string RESOURCE_PATH = "GUI/Menu/Prefabs/OneTimeOfferDialogPack";

  public Transform PackOffset;

  public static OneTimeOfferDialogPack Create(Model.OneTimeOfferRef offer) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as OneTimeOfferDialogPack;
    dialog.SetOffer(offer);
    dialog.Init();
    return dialog;
  }

  protected override void SetOffer(Model.OneTimeOfferRef offer) {
    base.SetOffer(offer);
    var item = Env.play.reference.Get<Model.StoreItemRef>(offer.Get_store_item_id());
    var pack = item as Model.ItemPackRef;
    var plate = ItemPackContentPlate.Create();
    Utils.PlaceUnder(plate.gameObject, PackOffset);
    // The callback only records analytics and closes the dialog; the plate itself receives the
    // pack.
    plate.Init(pack, 900, () =>
    {
      Env.gameAnalytics.ECO__ITEM_RECOMMENDED_CLICKED(item);
      Destroy();
    });
  }
}
}
