using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A base (the player's or an opponent's): its room set, unit set and owned upgrades, and the
	// parameters these give through the reference.
	public class BaseDescriptor : IUpgradableParameterInfoProvider
	{
		private readonly string _unitSetId;
		private readonly List<BaseUpgradeRef> _upgrades;
		private readonly int _level;

		public BaseDescriptor(string roomSetId, string unitSetId, List<BaseUpgradeRef> upgrades)
			: this(roomSetId, unitSetId, upgrades, 0)
		{
		}

		public BaseDescriptor(string roomSetId, string unitSetId, List<BaseUpgradeRef> upgrades, int level)
		{
			_unitSetId = unitSetId;
			_upgrades = upgrades ?? new List<BaseUpgradeRef>();
			_level = level;
		}

		private static Reference reference
		{
			get { return Env.play.reference; }
		}

		// The level of the base's owner (opponents only; 0 when not known).
		public int Level
		{
			get { return _level; }
		}

		public string Id
		{
			get { return _unitSetId; }
		}

		public IPowerRef Ref
		{
			get { return reference.Get<BaseUnitSetRef>(_unitSetId); }
		}

		public int UpgradeTier
		{
			get { return reference.GetInitBaseTier(GetUpgradeIds()); }
		}

		public int Tier
		{
			get { return UpgradeTier; }
		}

		public int power
		{
			get
			{
				BaseUnitSetRef unitSet = reference.Get<BaseUnitSetRef>(_unitSetId);
				int result = unitSet != null ? unitSet.power : 0;
				foreach (BaseUpgradeRef upgrade in _upgrades)
				{
					result += upgrade.power;
				}
				return result;
			}
		}

		public int supply_cap
		{
			get { return (int)GetParameter(BaseUpgradeRef.Type.supply_cap); }
		}

		public int vault_cap
		{
			get { return (int)GetParameter(BaseUpgradeRef.Type.vault_cap); }
		}

		public float tc_generation_per_hour
		{
			get { return GetParameter(BaseUpgradeRef.Type.tc_generation_per_hour); }
		}

		public void AddUpgrade(BaseUpgradeRef upgrade)
		{
			if (!_upgrades.Contains(upgrade))
			{
				_upgrades.Add(upgrade);
			}
		}

		public string GetLocalizedName()
		{
			BaseInfoRef info = GetInfo();
			return info != null ? Strings.GetString(info.lid) : string.Empty;
		}

		public string GetCategoryName()
		{
			BaseUnitSetRef unitSet = reference.Get<BaseUnitSetRef>(_unitSetId);
			return unitSet != null ? Strings.GetString(unitSet.lid) : string.Empty;
		}

		public string GetTierName()
		{
			return Strings.GetStringFormat("LID_TIER", Tier);
		}

		public string GetPowerName()
		{
			return Strings.GetString("LID_BASE_POWER");
		}

		public string GetUpgradeScreenName()
		{
			return Strings.GetString("LID_UPGRADE_BASE");
		}

		public string GetUpgradeScreenTitle()
		{
			return GetLocalizedName();
		}

		public string GetUpgradeIconPath()
		{
			BaseInfoRef info = GetInfo();
			return info != null ? info.upgradeIconPath : null;
		}

		public string GetUpgradeParameterShortName(string parameterId)
		{
			return parameterId;
		}

		public string GetParameterType(string parameterId)
		{
			BaseUpgradeRef upgrade = reference.GetAll<BaseUpgradeRef>().Find(u => u.upgradable_item_id == _unitSetId && u.parameter_id == parameterId);
			return upgrade != null ? upgrade.parameter_type.ToString() : parameterId;
		}

		public bool IsBottomBoardSection()
		{
			return true;
		}

		public void SetupUpgradeIcon(UpgradesIcon icon)
		{
			icon.ToggleArrows(true);
		}

		public void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure)
		{
			Env.play.BuyBaseUpgrade(item, currency, price, withConversion, finishBuyProcedure);
		}

		private BaseInfoRef GetInfo()
		{
			int tier = UpgradeTier;
			return reference.GetAll<BaseInfoRef>().Find(b => (int)b.tier == tier);
		}

		private float GetParameter(BaseUpgradeRef.Type type)
		{
			return reference.GetInitBaseParameter(type, UpgradeTier, GetUpgradeIds());
		}

		private List<string> GetUpgradeIds()
		{
			return _upgrades.ConvertAll(u => u.id);
		}
	}
}
