/*
 * Store panel for item packs. On activation it places one ItemPackContentPlate under
 * ItemsContainer, initialised with the pack and the reopen callback, and plays its move-in
 * animation; deactivation removes the plate. A purchase passes the pack, currency and price to
 * TryToBuy, whose callback buys the pack.
 */
using System.Collections.Generic;
using Zenmetor.Tools;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	public class StoreScreenContentItemPack : StoreScreenContent
	{
		public Transform ItemsContainer;

		readonly List<ItemPackContentPlate> _plates = new List<ItemPackContentPlate>();
		Model.ItemPackRef _item;

		public override bool IsForStoreItem(Model.StoreItemRef storeItem)
		{
			return storeItem is Model.ItemPackRef;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			_item = _storeItem as Model.ItemPackRef;
			Init();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			RemoveAllItems();
		}

		protected override void OnBuy(Model.CountableItem.Type currency, int price)
		{
			// The callback ignores its item argument and buys _item with the currency and price it
			// is handed, passing false.
			Env.play.TryToBuy(_item, currency, price, (i, c, p) => Env.play.BuyItemPack(_item, c, p, false));
		}

		protected override void Awake()
		{
			base.Awake();
		}

		private void Init()
		{
			PopulateItems();
			SetupBuyButton();
		}

		private void PopulateItems()
		{
			// Clearing first keeps a single plate even when activation repeats.
			RemoveAllItems();
			var plate = ItemPackContentPlate.Create();
			plate.gameObject.PlaceUnder(ItemsContainer);
			plate.Init(_item, 1100, OnReopenInvoked);
			plate.gameObject.GetComponent<Zenmetor.UIAnimation.UIAnimationMoveHere>().SetSkipFrame(2).Play();
			_plates.Add(plate);
		}

		private void RemoveAllItems()
		{
			_plates.ForEach(p => p.Remove());
			_plates.Clear();
		}

		private void SetupBuyButton() 
		{
		}

		private void HideBuyButton() 
		{
		}
	}
}
