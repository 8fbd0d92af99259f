using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A large equipment plate (knives, grenades, rockets, medkits, armor): icon, name, badge, what
	// the player has of it, and its buy button (price, sale and level lock); buys through Env.play.
	public class BigItemPlate : UIElement
	{
		public StoreItemIcon Icon;
		public LabelLocalization NameLabel;
		public LabelLocalization AmountLabel;
		public GameObject Owned;
		public GameObject Badge;
		public LabelLocalization BadgeLabel;
		public Transform BuyButtonPosition;

		Model.StoreItemRef _item;
		StoreBuyButton _buyButton;

		public static BigItemPlate Create()
		{
			return UIElement.Create<BigItemPlate>("GUI/Menu/Prefabs/Store/BigItemPlate");
		}

		public void Init(Model.StoreItemRef item)
		{
			_item = item;
			Icon.Init(item);
			NameLabel.nonLocalizedText = Strings.GetString(item.Get_lid());
			bool badge = Env.play.IsWithItemBadge(item);
			Badge.SetActive(badge);
			if (badge)
			{
				BadgeLabel.nonLocalizedText = Strings.GetString(item.Get_lid_badge_text());
			}
			Refresh();
		}

		void Refresh()
		{
			var inventory = Env.play.rules.gameState.Inventory;
			string itemId = _item.Get_item_id();
			bool countable = Env.play.reference.Get<Model.EntityRef>(itemId) is Model.ICountableRef;
			bool owned = !countable && inventory.HasItem(itemId);

			AmountLabel.gameObject.SetActive(countable);
			if (countable)
			{
				AmountLabel.nonLocalizedText = inventory.GetCountableItemCount(itemId).ToString();
			}
			Owned.SetActive(owned);

			if (_buyButton != null)
			{
				DestroyImmediate(_buyButton.gameObject);
				_buyButton = null;
			}
			if (!owned)
			{
				_buyButton = StoreBuyButton.CreateButton(_item, BuyButtonPosition, OnBuy);
			}
		}

		void OnBuy(Model.CountableItem.Type currency, int price)
		{
			Env.play.TryToBuy(_item, currency, price, true, Buy);
		}

		void Buy(Model.StoreItemRef item, Model.CountableItem.Type currency, int price, bool withConversion)
		{
			if (Env.play.reference.Get<Model.EntityRef>(item.Get_item_id()) is Model.ICountableRef)
			{
				Env.play.BuyCountable(item, currency, price, withConversion, true, () => System.Array.ForEach(transform.parent.GetComponentsInChildren<BigItemPlate>(), p => p.Refresh()));
			}
			else
			{
				Env.play.BuyArmor(item, currency, price, withConversion);
				Refresh();
			}
			GameMessenger.Get<MessageItemBought>().Send(item.id, Model.CountableItem.id(currency));
		}
	}
}
