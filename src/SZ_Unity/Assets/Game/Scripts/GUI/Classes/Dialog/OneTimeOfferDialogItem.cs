/*
 * Shows a one-time offer for a single store item, either a weapon or a countable item. Create
 * builds the prefab and positions it for trial or normal mode, then runs SetOffer before Init.
 * SetOffer resolves the offer's store item to its entity, fills the weapon or countable panel, and
 * wires the purchase plate to the matching buy method. Each buy method logs the analytics click,
 * performs the purchase and closes the dialog through the base Destroy, which reports the popup as
 * closed.
 */
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3 {
public class OneTimeOfferDialogItem : OneTimeOfferDialogBase {
  private static readonly string RESOURCE_PATH = "GUI/Menu/Prefabs/OneTimeOfferDialogItem";

  public PurchasableItemPlate Plate;
  public StoreItemIcon Icon;
  public LabelLocalization Name;
  public GameObject Weapon;
  public LabelLocalization Power;
  public GameObject Consumable;
  public LabelLocalization Amount;
  public LabelLocalization Message;
  public GameObject Trial;
  public ItemStarsPlate StarsPlate;
  public UIPositionsSwitcher PositionsSwitcher;

  public static OneTimeOfferDialogItem Create(Model.OneTimeOfferRef offer, bool trial) {
    var dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as OneTimeOfferDialogItem;
    // Layout index 1 is used for trial offers and 0 otherwise, and the Trial object is shown only
    // in the trial case.
    dialog.PositionsSwitcher.SetPositionNumber(trial ? 1 : 0);
    dialog.Trial.SetActive(trial);
    dialog.SetOffer(offer);
    dialog.Init();
    return dialog;
  }

  /// <summary>
  /// After buying, the weapon is equipped at once only if its asset pack status is UpToDate and the
  /// rules allow equipping it. Otherwise the store opens on the weapon's category with the weapon
  /// selected.
  /// </summary>
  private void BuyWeapon(bool withConversion) {
    Env.gameAnalytics.ECO__ITEM_RECOMMENDED_CLICKED(Plate.Item);
    Env.play.BuyWeapon(Plate.Item, Plate.Currency, Plate.Price, withConversion);
    var weapon = Env.play.reference.Get<Model.PlayerWeaponRef>(Plate.Item.Get_item_id());
    var category = Env.play.GetStoreCategoryForWeaponType(weapon.type);
    if(DLCDownloadManager.GetItemPackStatus(weapon) == DLC.AssetBundlePack.Status.UpToDate && Env.play.rules.CanItemBeEquipped(Plate.Item.Get_item_id())) {
      Env.play.EquipItem(weapon.id);
    } else {
      ScreensManager.Instance.SwitchTo<StoreScreen>(s => {
        (s as StoreScreen).Init(category.id, false);
        (s as StoreScreen).Select(weapon.id);
      });
    }
    Destroy();
  }

  private void BuyCountable(bool withConversion) {
    Env.gameAnalytics.ECO__ITEM_RECOMMENDED_CLICKED(Plate.Item);
    Env.play.BuyCountable(Plate.Item, Plate.Currency, Plate.Price, withConversion, true, null);
    Destroy();
  }

  protected override void SetOffer(Model.OneTimeOfferRef offer) {
    base.SetOffer(offer);
    // Two lookups are needed: the offer points to a store item, and the store item points to the
    // entity actually sold.
    var storeItem = Env.play.reference.Get<Model.StoreItemRef>(offer.Get_store_item_id());
    var itemRef = Env.play.reference.Get<Model.EntityRef>(storeItem.Get_item_id());
    Icon.Init(storeItem);
    Message.nonLocalizedText = Strings.GetString(offer.Get_lid());
    var weaponRef = itemRef as Model.PlayerWeaponRef;
    if(weaponRef != null) {
      Plate.Init(storeItem, -1, BuyWeapon);
      InitWeapon(weaponRef);
    } else if(itemRef is Model.ICountableRef) {
      Plate.Init(storeItem, -1, BuyCountable);
      InitCountable(itemRef.id, storeItem.Get_lid());
    } else {
      // pack item ref
    }
  }

  private void InitWeapon(Model.PlayerWeaponRef weapon) {
    Name.nonLocalizedText = Strings.GetString(weapon.lid);
    Power.nonLocalizedText = weapon.power.ToString();
    Weapon.SetActive(true);
    Consumable.SetActive(false);
    StarsPlate.SetCount(weapon);
  }
  private void InitCountable(string id, string lid) {
    Name.nonLocalizedText = Strings.GetString(lid);
    // Shows how many of this item the player already owns in inventory, not the amount being
    // offered.
    Amount.nonLocalizedText = Env.play.rules.gameState.Inventory.GetCountableItemCount(id).ToString();
    Consumable.SetActive(true);
    Weapon.SetActive(false);
  }
}
}
