/*
 * Base class for a store screen panel that is shown only for the store item kinds its subclass
 * accepts in IsForStoreItem. Init stores the item, bundle status and callbacks, then either
 * activates the panel, reading the player level, or deactivates it. Deactivate runs OnDeactivate
 * once per activation. GenerateBuyButtons fills the cached price fields and builds one
 * StoreBuyButton per currency with a positive price. Each button routes back through OnSCBuy,
 * OnHCBuy or OnTCBuy to the subclass's OnBuy, which receives the cached price.
 */
using System;
using System.Collections.Generic;
using Zenmetor.Tools;
using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	public abstract class StoreScreenContent : MonoBehaviour
	{
		protected Model.StoreItemRef _storeItem;
		protected DLC.AssetBundlePack.Status _bundleStatus;
		protected int _priceSC;
		protected int _priceHC;
		protected int _priceTC;
		protected int _level;
		/// <summary>
		/// Set only by Init; Awake hides the object unless Init has already activated it.
		/// </summary>
		private bool _active;
		private Action _scBuyOverride;
		private Action _onRefreshInvoked;
		private Action _onReopenInvoked;
		public abstract bool IsForStoreItem(Model.StoreItemRef storeItem);

		protected List<StoreBuyButton> _buyButtons = new List<StoreBuyButton>();

		public void Init(Model.StoreItemRef item, DLC.AssetBundlePack.Status status, Action onRefreshInvoked, Action onReopenInvoked)
		{
			_storeItem = item;
			_bundleStatus = status;
			_onRefreshInvoked = onRefreshInvoked;
			_onReopenInvoked = onReopenInvoked;
			if (IsForStoreItem(item))
			{
				_active = true;
				_level = Env.play.rules.GetPlayerLevel();
				OnActivate();
			}
			else
			{
				Deactivate();
			}
		}

		public void Deactivate()
		{
			if (_active)
			{
				_active = false;
				OnDeactivate();
			}
		}

		public virtual void Refresh()
		{
		}

		public void SetSCBuyOverride(Action scBuyOverride)
		{
			_scBuyOverride = scBuyOverride;
		}

		protected virtual void OnActivate()
		{
			gameObject.SetActive(true);
		}

		protected virtual void OnDeactivate()
		{
			gameObject.SetActive(false);
		}

		protected virtual Transform GetBuyButtonPosition()
		{
			return transform;
		}

		protected virtual void OnBuy(Model.CountableItem.Type currency, int price)
		{
		}

		void AddButton(Model.CountableItem.Type currency, int unlockLevel)
		{
			// Any currency other than sc, hc or tc leaves price 0 and a null callback.
			Action OnBuy = null;
			int price = 0;
			switch (currency)
			{
				case Model.CountableItem.Type.sc:
					price = _priceSC;
					OnBuy = OnSCBuy;
					break;
				case Model.CountableItem.Type.hc:
					price = _priceHC;
					OnBuy = OnHCBuy;
					break;
				case Model.CountableItem.Type.tc:
					price = _priceTC;
					OnBuy = OnTCBuy;
					break;
			}

			Transform buyButtonPosition = GetBuyButtonPosition();
			// An unlock level the player has already reached becomes 0. For example, unlock 5 at
			// player level 7 gives 0, while unlock 9 stays 9.
			unlockLevel = unlockLevel <= _level ? 0 : unlockLevel;

			var isOnSale = Env.play.HasNewPrice(_storeItem, currency);
			StoreBuyButton buyButton;
			if (isOnSale)
			{
				// A sale button shows the regular price as the old price next to the current
				// price.
				int oldPrice = Env.play.rules.GetRegularPrice(_storeItem, currency);
				buyButton = StoreBuyButton.CreateSaleButton(_storeItem, buyButtonPosition, currency, oldPrice, price, unlockLevel, OnBuy);
			}
			else
			{
				buyButton = StoreBuyButton.CreateButton(buyButtonPosition, currency, price, unlockLevel, OnBuy);
			}

			_buyButtons.Add(buyButton);
		}

		protected void GenerateBuyButtons()
		{
			var rules = Env.play.rules;
			// Old buttons are removed first so repeated calls do not stack duplicates. The
			// tutorial flag then leaves the panel with no buttons at all.
			HideBuyButtons();

			if (TutorialProps.DoNotShowBuyButtons)
			{
				return;
			}

			_priceSC = rules.GetPrice(_storeItem, Model.CountableItem.Type.sc);
			_priceHC = rules.GetPrice(_storeItem, Model.CountableItem.Type.hc);
			_priceTC = rules.GetPrice(_storeItem, Model.CountableItem.Type.tc);
			int lockSC = rules.GetLock(_storeItem, Model.CountableItem.Type.sc);
			int lockHC = rules.GetLock(_storeItem, Model.CountableItem.Type.hc);
			int lockTC = rules.GetLock(_storeItem, Model.CountableItem.Type.tc);

			// A price of 0 or less means that currency is not offered; buttons are added in sc,
			// tc, hc order.
			bool listSC = _priceSC > 0;
			bool listHC = _priceHC > 0;
			bool listTC = _priceTC > 0;

			if (listSC)
			{
				AddButton(Model.CountableItem.Type.sc, lockSC);
			}
			if (listTC)
			{
				AddButton(Model.CountableItem.Type.tc, lockTC);
			}
			if (listHC)
			{
				AddButton(Model.CountableItem.Type.hc, lockHC);
			}
		}

		protected virtual void HideBuyButtons()
		{
			foreach (var button in _buyButtons)
			{
				DestroyImmediate(button.gameObject);
			}
			// Emptying the list keeps it holding only buttons that still exist.
			_buyButtons.Clear();
		}

		void OnSCBuy()
		{
			if (_scBuyOverride != null)
			{
				_scBuyOverride();
				// do not use this override more than 1 time
				_scBuyOverride = null;
				return;
			}

			OnBuy(Model.CountableItem.Type.sc, _priceSC);
		}

		void OnHCBuy()
		{
			OnBuy(Model.CountableItem.Type.hc, _priceHC);
		}

		void OnTCBuy()
		{
			OnBuy(Model.CountableItem.Type.tc, _priceTC);
		}

		protected void OnRefreshInvoked()
		{
			LangUtils.InvokeEvent(_onRefreshInvoked);
		}

		protected void OnReopenInvoked()
		{
			LangUtils.InvokeEvent(_onReopenInvoked);
		}

		protected virtual void Awake()
		{
			if (!_active)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
