using System;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// What the upgrades screen shows and buys for the thing being upgraded: the base or a weapon.
	public interface IUpgradableParameterInfoProvider
	{
		string Id { get; }
		IPowerRef Ref { get; }
		int Tier { get; }
		int UpgradeTier { get; }
		string GetLocalizedName();
		string GetCategoryName();
		string GetTierName();
		string GetPowerName();
		string GetUpgradeScreenName();
		string GetUpgradeScreenTitle();
		string GetUpgradeIconPath();
		string GetUpgradeParameterShortName(string parameterId);
		string GetParameterType(string parameterId);
		bool IsBottomBoardSection();
		void SetupUpgradeIcon(UpgradesIcon icon);
		void Buy(StoreItemRef item, CountableItem.Type currency, int price, bool withConversion, Action finishBuyProcedure);
	}
}
