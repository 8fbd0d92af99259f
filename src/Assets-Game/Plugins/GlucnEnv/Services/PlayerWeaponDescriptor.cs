using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// One of the player's weapons with the upgrades bought for it.
	public class PlayerWeaponDescriptor : IUpgradableParameterInfoProvider
	{
		private readonly string _id;
		private readonly List<WeaponUpgradeRef> _upgrades;

		public PlayerWeaponDescriptor(string id, List<WeaponUpgradeRef> upgrades)
		{
			_id = id;
			_upgrades = upgrades ?? new List<WeaponUpgradeRef>();
		}

		public string Id
		{
			get { return _id; }
		}

		public PlayerWeaponRef Ref
		{
			get { return Env.play.reference.Get<PlayerWeaponRef>(_id); }
		}

		public int GetUpgradesCount()
		{
			return _upgrades.Count;
		}

		IPowerRef IUpgradableParameterInfoProvider.Ref
		{
			get { return Ref; }
		}

		public int Tier
		{
			get { return (int)Ref.stars; }
		}

		// The first tier whose upgrades are not all bought yet (the last tier once all are).
		public int UpgradeTier
		{
			get
			{
				List<UpgradeRef> all = UpgradeRef.GetAll(Env.play.reference, _id);
				all.Sort((a, b) => a.tier.CompareTo(b.tier));
				foreach (UpgradeRef upgrade in all)
				{
					if (!_upgrades.Exists(u => u.id == upgrade.id))
					{
						return upgrade.tier;
					}
				}
				return all.Count > 0 ? all[all.Count - 1].tier : 1;
			}
		}

		public string GetLocalizedName()
		{
			return Zenmetor.Localization.Strings.GetString(Ref.lid);
		}

		public string GetCategoryName()
		{
			CategoryRef category = Env.play.GetStoreCategoryForWeaponType(Ref.type);
			return category != null ? Zenmetor.Localization.Strings.GetString(category.lid) : string.Empty;
		}

		public string GetTierName()
		{
			return Zenmetor.Localization.Strings.GetStringFormat("LID_TIER", Tier);
		}

		public string GetPowerName()
		{
			return Zenmetor.Localization.Strings.GetString("LID_WEAPON_POWER");
		}

		public string GetUpgradeScreenName()
		{
			return Zenmetor.Localization.Strings.GetString("LID_UPGRADE_WEAPON");
		}

		public string GetUpgradeScreenTitle()
		{
			return GetLocalizedName();
		}

		public string GetUpgradeIconPath()
		{
			return Ref.icon_upgrades;
		}

		public string GetUpgradeParameterShortName(string parameterId)
		{
			return parameterId;
		}

		public string GetParameterType(string parameterId)
		{
			return parameterId;
		}

		public bool IsBottomBoardSection()
		{
			return false;
		}

		public void SetupUpgradeIcon(UpgradesIcon icon)
		{
			icon.ToggleArrows(true);
		}

		public void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, System.Action finishBuyProcedure)
		{
			Env.play.BuyWeaponUpgrade(item, currency, price, withConversion, finishBuyProcedure);
		}
	}
}
