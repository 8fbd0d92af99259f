namespace Zenmetor.ContractKiller3.Game.Server
{
	public enum CurrencySource
	{
		GAME,
		CHEAT,
		IAP,
		STORE_ITEM_PACK,
		CONVERSION,
		STEAL_VAULT,
		STEAL_SUPPLY,
		SUPPLY,
		VIDEOADS,
		DAILY_ACTIVITIES
	}
}
