using System;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// Something the upgrades screen upgrades: a weapon (PlayerWeaponDescriptor) or the base (BaseDescriptor).
	public interface IUpgradableParameterInfoProvider
	{
		string Id { get; }
		IPowerRef Ref { get; }
		int Tier { get; }
		int UpgradeTier { get; }

		string GetPowerName();
		string GetUpgradeScreenName();
		string GetUpgradeScreenTitle();
		string GetUpgradeParameterShortName(string parameterId);
		string GetParameterType(string parameterId);
		bool IsBottomBoardSection();
		void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure);
		string GetUpgradeIconPath();
		void SetupUpgradeIcon(UpgradesIcon icon);
		string GetLocalizedName();
		string GetCategoryName();
		string GetTierName();
	}
}
