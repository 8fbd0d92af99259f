using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// An item pack laid out at a given width: its name, the icons of the items it grants and its buy
	// button; a purchase grants the pack and then calls back (the store reopens, an offer closes).
	public class ItemPackContentPlate : UIElement
	{
		public UIWidget Widget;
		public LabelLocalization NameLabel;
		public UIGrid ItemsGrid;
		public Transform BuyButtonPosition;

		Model.ItemPackRef _pack;
		Action _onBought;
		StoreBuyButton _buyButton;
		readonly List<StoreItemIcon> _icons = new List<StoreItemIcon>();

		public static ItemPackContentPlate Create()
		{
			return UIElement.Create<ItemPackContentPlate>("GUI/Menu/Prefabs/Store/ItemPackContentPlate");
		}

		public void Init(Model.ItemPackRef pack, int width, Action onBought)
		{
			_pack = pack;
			_onBought = onBought;
			Widget.width = width;
			NameLabel.nonLocalizedText = Strings.GetString(pack.Get_lid());

			ItemsGrid.transform.DestroyChilds();
			_icons.Clear();
			foreach (string storeItemId in pack.store_item_ids)
			{
				var storeItem = Env.play.reference.Get<Model.StoreItemRef>(storeItemId);
				if (storeItem == null)
				{
					continue;
				}
				var icon = new GameObject(storeItemId).AddComponent<StoreItemIcon>();
				Utils.PlaceUnderAndApplyLayer(icon.gameObject, ItemsGrid.transform);
				icon.Init(storeItem);
				_icons.Add(icon);
			}
			ItemsGrid.cellWidth = pack.store_item_ids.Count > 0 ? (float)width / pack.store_item_ids.Count : width;
			ItemsGrid.Reposition();

			if (_buyButton != null)
			{
				DestroyImmediate(_buyButton.gameObject);
			}
			_buyButton = StoreBuyButton.CreateButton(pack, BuyButtonPosition, OnBuy);
		}

		void OnBuy(Model.CountableItem.Type currency, int price)
		{
			Env.play.TryToBuy(_pack, currency, price, true, Buy);
		}

		void Buy(Model.StoreItemRef item, Model.CountableItem.Type currency, int price, bool withConversion)
		{
			Env.play.BuyItemPack(_pack, currency, price, withConversion);
			GameMessenger.Get<MessageItemBought>().Send(item.id, Model.CountableItem.id(currency));
			LangUtils.InvokeEvent(_onBought);
		}
	}
}
