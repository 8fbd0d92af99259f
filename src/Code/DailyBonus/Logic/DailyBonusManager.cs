using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

// The China build's daily login bonus: the normal bonus days and an event's bonus days (from the operator's address,
// fetched at boot), one day's bonus a day per group, granted once; what was taken is kept in the custom data.
public class DailyBonusManager : MonoBehaviour
{
	public enum BonusItemType
	{
		None,
		HC,
		SC,
		Knife,
		Pvp_3rd,
		Grenade,
		Medkit,
		Rocket
	}

	public class EventBonus
	{
		public string EventName;
		public List<DailyBonusData> eventDailyBonus = new List<DailyBonusData>();
	}

	private static DailyBonusManager _instance;

	public static DailyBonusManager Instance
	{
		get { return _instance; }
	}

	public List<DailyBonusData> normalDailyBonus = new List<DailyBonusData>();
	public EventBonus eventBonus;
	public string currentGroup;

	private void Awake()
	{
		_instance = this;
	}

	// {"DailyBonus":{"normal":{"1":{item_type, item_count},...}, "event":{EventName, StartTime, EndTime, "Days":{"1":{...}}}}}
	public void OnDailyBonusDownloaded(WWW www)
	{
		normalDailyBonus.Clear();
		eventBonus = null;
		try
		{
			Hashtable bonus = (AGlucnJson.jsonDecode(www.text) as Hashtable)["DailyBonus"] as Hashtable;
			ParseDays(bonus["normal"] as Hashtable, normalDailyBonus);
			Hashtable ev = bonus["event"] as Hashtable;
			if (ev != null && TimeUtils.IsBetweenTime(EnvComponent.Instance.now, ev["StartTime"] as string, ev["EndTime"] as string))
			{
				eventBonus = new EventBonus();
				eventBonus.EventName = ev["EventName"] as string;
				ParseDays(ev["Days"] as Hashtable, eventBonus.eventDailyBonus);
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
			normalDailyBonus.Clear();
			eventBonus = null;
		}
	}

	private static void ParseDays(Hashtable days, List<DailyBonusData> list)
	{
		for (int i = 0; days != null && i < days.Count; i++)
		{
			Hashtable day = (Hashtable)days[(i + 1).ToString()];
			list.Add(new DailyBonusData(i + 1, day["item_type"] as string, System.Convert.ToInt32(day["item_count"] as string)));
		}
	}

	// True when the group's bonus cannot be taken now: all days were taken, or today's was.
	public bool CheckNormalBonusState(string group)
	{
		if (AGlucnUtils.GetCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_BONUS_FINISH)) == bool.TrueString)
			return true;
		return AGlucnUtils.GetCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_LAST_GET_NORMAL_BONUS_TIME)) == EnvComponent.Instance.now.ToString("yyyy-MM-dd");
	}

	// The landing's bonus button: today's bonus of the group (the next day in its list), granted and shown once.
	public void PreGOTODailyBonusScreen(string group)
	{
		currentGroup = group;
		List<DailyBonusData> days = group == Configs.DailyBonus.BONUS_GROUP_NORMAL ? normalDailyBonus : eventBonus != null ? eventBonus.eventDailyBonus : null;
		if (days == null || days.Count == 0 || CheckNormalBonusState(group))
			return;
		int index = System.Convert.ToInt32(AGlucnUtils.GetCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_NEXT_BONUS_INDEX)));
		DailyBonusData bonus = days[index];
		Grant(bonus);
		AGlucnUtils.SaveCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_LAST_GET_NORMAL_BONUS_TIME), EnvComponent.Instance.now.ToString("yyyy-MM-dd"));
		AGlucnUtils.SaveCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_NEXT_BONUS_INDEX), (index + 1).ToString());
		if (index + 1 >= days.Count)
			AGlucnUtils.SaveCustomData(Key(group, Configs.DailyBonus.CUSTOM_DATA_BONUS_FINISH), bool.TrueString);
		DailyBonusReceivedDialog.Create(bonus.SpriteName, bonus.ItemCount);
	}

	private static void Grant(DailyBonusData bonus)
	{
		switch (bonus.ItemType)
		{
		case BonusItemType.HC:
			Env.play.rules.AddCurrency(bonus.ItemCount, CountableItem.Type.hc, CurrencySource.DAILY_ACTIVITIES);
			break;
		case BonusItemType.SC:
			Env.play.rules.AddCurrency(bonus.ItemCount, CountableItem.Type.sc, CurrencySource.DAILY_ACTIVITIES);
			break;
		case BonusItemType.Pvp_3rd:
			Env.play.rules.AddCurrency(bonus.ItemCount, CountableItem.Type.tc, CurrencySource.DAILY_ACTIVITIES);
			break;
		case BonusItemType.Knife:
			AddItem(CountableItem.Type.knife, bonus.ItemCount);
			break;
		case BonusItemType.Grenade:
			AddItem(CountableItem.Type.sticky_grenade, bonus.ItemCount);
			break;
		case BonusItemType.Medkit:
			AddItem(CountableItem.Type.medkit, bonus.ItemCount);
			break;
		case BonusItemType.Rocket:
			AddItem(CountableItem.Type.law_rocket, bonus.ItemCount);
			break;
		}
		EnvComponent.Instance.SaveOfflineGame();
	}

	private static void AddItem(CountableItem.Type type, int amount)
	{
		Env.play.rules.gameState.Inventory.AddCountableItem(type, amount);
		GameMessenger.Get<MessageCountableAmountChanged>().Send(CountableItem.id(type), Env.play.rules.GetAmount(type));
	}

	// The normal group's keys are the plain ones; an event's carry its name.
	private static string Key(string group, string key)
	{
		return group == Configs.DailyBonus.BONUS_GROUP_NORMAL ? key : group + "_" + key;
	}
}
