using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public interface IPlayRulesCallbackReceiver
	{
		void OnEquipItem(string itemId);
		void OnAddWeapon(string itemId);
		void OnAddCountable(string itemId);
		void OnCurrencyAmountChanged(CountableItem.Type currency, int newAmount);
		void OnAddWatchdogItem(string itemId);
	}
}
