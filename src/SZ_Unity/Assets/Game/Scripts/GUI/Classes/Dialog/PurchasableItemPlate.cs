using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3 {
// A store item's buy button for an offer: the first currency it is priced in, at its sale price if
// any, locked above the player's level (a level below 0 ignores the lock). A tap asks Env.play to
// buy and hands over to the owner's buy action with the chosen currency and price.
public class PurchasableItemPlate : MonoBehaviour {
  public Transform BuyButtonPosition;

  public Model.StoreItemRef Item { get; private set; }
  public Model.CountableItem.Type Currency { get; private set; }
  public int Price { get; private set; }

  private Action<bool> _buy;
  private StoreBuyButton _button;

  public void Init(Model.StoreItemRef item, int level, Action<bool> buy) {
    Item = item;
    _buy = buy;
    if (_button != null) {
      DestroyImmediate(_button.gameObject);
      _button = null;
    }
    var rules = Env.play.rules;
    foreach (var currency in new[] { Model.CountableItem.Type.sc, Model.CountableItem.Type.hc, Model.CountableItem.Type.tc }) {
      int price = rules.GetPrice(item, currency);
      if (price <= 0) {
        continue;
      }
      Currency = currency;
      Price = price;
      int lockLevel = rules.GetLock(item, currency);
      if (level < 0 || lockLevel <= level) {
        lockLevel = 0;
      }
      if (Env.play.HasNewPrice(item, currency)) {
        _button = StoreBuyButton.CreateSaleButton(item, BuyButtonPosition, currency, rules.GetRegularPrice(item, currency), price, lockLevel, OnBuy);
      } else {
        _button = StoreBuyButton.CreateButton(BuyButtonPosition, currency, price, lockLevel, OnBuy);
      }
      break;
    }
  }

  private void OnBuy() {
    Env.play.TryToBuy(Item, Currency, Price, true, (i, c, p, withConversion) => _buy(withConversion));
  }
}
}
