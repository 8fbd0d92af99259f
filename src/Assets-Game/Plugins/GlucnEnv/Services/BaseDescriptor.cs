using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A base (the player's or an opponent's): its room set, unit set and owned upgrades, and the parameters they give.
	public class BaseDescriptor : IUpgradableParameterInfoProvider
	{
		private readonly string _roomSetId;
		private readonly string _unitSetId;
		private readonly List<BaseUpgradeRef> _upgrades;

		public BaseDescriptor(string roomSetId, string unitSetId, List<BaseUpgradeRef> upgrades) : this(roomSetId, unitSetId, upgrades, 0)
		{
		}

		public BaseDescriptor(string roomSetId, string unitSetId, List<BaseUpgradeRef> upgrades, int level)
		{
			_roomSetId = roomSetId;
			_unitSetId = unitSetId;
			_upgrades = upgrades != null ? new List<BaseUpgradeRef>(upgrades) : new List<BaseUpgradeRef>();
		}

		public string Id
		{
			get { return _unitSetId; }
		}

		public IPowerRef Ref
		{
			get { return Reference.Find<BaseUnitSetRef>(_unitSetId); }
		}

		public int Tier
		{
			get { return Reference.GetInitBaseTier(UpgradeIds); }
		}

		// The tier whose upgrades are being bought: the lowest one with an upgrade not owned yet.
		public int UpgradeTier
		{
			get
			{
				List<UpgradeRef> all = UpgradeRef.GetAll(Reference, _unitSetId);
				List<UpgradeRef> missing = all.FindAll(u => !_upgrades.Any(o => o.id == u.id));
				if (missing.Count > 0)
					return missing.Min(u => u.tier);
				return all.Count > 0 ? all.Max(u => u.tier) : Tier;
			}
		}

		public int supply_cap
		{
			get { return (int)Parameter(BaseUpgradeRef.Type.supply_cap); }
		}

		public int vault_cap
		{
			get { return (int)Parameter(BaseUpgradeRef.Type.vault_cap); }
		}

		public float tc_generation_per_hour
		{
			get { return Parameter(BaseUpgradeRef.Type.tc_generation_per_hour); }
		}

		public float power
		{
			get
			{
				BaseUnitSetRef unitSet = Reference.Find<BaseUnitSetRef>(_unitSetId);
				return (unitSet != null ? unitSet.power : 0) + _upgrades.Sum(u => u.power);
			}
		}

		public void AddUpgrade(BaseUpgradeRef upgrade)
		{
			if (!_upgrades.Any(u => u.id == upgrade.id))
				_upgrades.Add(upgrade);
		}

		public string GetPowerName()
		{
			return Strings.GetParticularString("Upgrades screen power title", "BASE POWER");
		}

		public string GetUpgradeScreenName()
		{
			return Strings.GetString("LID_UPGRADE_BASE");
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
			return true;
		}

		public void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure)
		{
			Env.play.BuyBaseUpgrade(item, currency, price, withConversion, finishBuyProcedure);
		}

		public void SetupUpgradeIcon(UpgradesIcon icon)
		{
			icon.ToggleArrows(true);
		}

		public string GetCategoryName()
		{
			return Strings.GetString("LID_UPGRADE_BASE");
		}

		public string GetUpgradeIconPath()
		{
			BaseInfoRef info = Info();
			return info != null ? info.upgradeIconPath : null;
		}

		public string GetLocalizedName()
		{
			BaseUnitSetRef unitSet = Reference.Find<BaseUnitSetRef>(_unitSetId);
			return unitSet != null ? Strings.GetString(unitSet.lid) : string.Empty;
		}

		public string GetTierName()
		{
			BaseInfoRef info = Info();
			return info != null ? Strings.GetString(info.lid) : Tier.ToString();
		}

		private static Reference Reference
		{
			get { return Env.play.reference; }
		}

		private List<string> UpgradeIds
		{
			get { return _upgrades.Select(u => u.id).ToList(); }
		}

		private float Parameter(BaseUpgradeRef.Type type)
		{
			return Reference.GetInitBaseParameter(type, Tier, UpgradeIds);
		}

		private BaseInfoRef Info()
		{
			int tier = Tier;
			return Reference.GetAll<BaseInfoRef>().FirstOrDefault(i => (int)i.tier == tier);
		}
	}
}
