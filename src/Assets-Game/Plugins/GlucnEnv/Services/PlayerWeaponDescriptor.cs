using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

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

		public IPowerRef Ref
		{
			get { return Weapon; }
		}

		public int Tier
		{
			get { return (int)Env.play.GetTier(_id); }
		}

		// The tier whose upgrades are being bought: the lowest one with an upgrade not bought yet.
		public int UpgradeTier
		{
			get
			{
				List<UpgradeRef> all = UpgradeRef.GetAll(Env.play.reference, _id);
				List<UpgradeRef> missing = all.FindAll(u => !_upgrades.Any(o => o.id == u.id));
				if (missing.Count > 0)
					return missing.Min(u => u.tier);
				return all.Count > 0 ? all.Max(u => u.tier) : Tier;
			}
		}

		public int GetUpgradesCount()
		{
			return _upgrades.Count;
		}

		public string GetPowerName()
		{
			return Strings.GetParticularString("Upgrades screen power title", "WEAPON POWER");
		}

		public string GetUpgradeScreenName()
		{
			return Strings.GetParticularString("Upgrades screen title", "WEAPON UPGRADES");
		}

		public string GetUpgradeScreenTitle()
		{
			return GetLocalizedName();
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

		public void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure)
		{
			Env.play.BuyWeaponUpgrade(item, currency, price, withConversion, finishBuyProcedure);
		}

		public string GetUpgradeIconPath()
		{
			return Weapon.icon_upgrades;
		}

		public void SetupUpgradeIcon(UpgradesIcon icon)
		{
			icon.ToggleArrows(true);
		}

		public string GetLocalizedName()
		{
			return Strings.GetString(Weapon.lid);
		}

		public string GetCategoryName()
		{
			return Strings.GetString("LID_" + Weapon.type.ToString().ToUpperInvariant() + "_ICON");
		}

		public string GetTierName()
		{
			return Strings.GetStringFormat("LID_TIER", Tier);
		}

		private PlayerWeaponRef Weapon
		{
			get { return Env.play.reference.Get<PlayerWeaponRef>(_id); }
		}
	}
}
