using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3;

// The China build's daily login bonus: the normal bonus days and an event's bonus days, and whether today's was taken.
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

	// True when the group's bonus cannot be taken now: all days were taken, or today's was.
	public bool CheckNormalBonusState(string group)
	{
		if (AGlucnUtils.GetCustomData(Configs.DailyBonus.CUSTOM_DATA_BONUS_FINISH) == bool.TrueString)
			return true;
		return AGlucnUtils.GetCustomData(Configs.DailyBonus.CUSTOM_DATA_LAST_GET_NORMAL_BONUS_TIME) == EnvComponent.Instance.now.ToString("yyyy-MM-dd");
	}

	public void PreGOTODailyBonusScreen(string group)
	{
		currentGroup = group;
		Debug.Log("DailyBonusManager: daily bonus " + group + " (" + (group == Configs.DailyBonus.BONUS_GROUP_NORMAL ? normalDailyBonus.Count : eventBonus != null ? eventBonus.eventDailyBonus.Count : 0) + " days)");
	}
}
