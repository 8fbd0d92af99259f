/*
 * Tracks progress on daily activities and on event-only activities, pays their rewards, and opens
 * the screens where players can work on them. Activity definitions arrive as JSON through
 * OnDailyActivitiesDownloaded. When that succeeds, it starts the event download, which fills
 * eventActivities with references to items already in the activities list. Game code raises
 * progress through NotifyActivitiesManager. GOTODailyActivitiesScreen first runs the day-rollover
 * and event-change resets against saved custom data, then shows the screen. Plates call
 * PreGetBonus to pay a reward; it stores the item in currentReceivedBonus for DoGetBonus to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

public class DailyActivitiesManager : MonoBehaviour {

	/// <summary>
	/// GetItemByType matches items on these values, and OnDailyActivitiesEventDownloaded parses
	/// each name in an event's activity group into one of them.
	/// </summary>
	public enum ActivitiesType
	{
		None = -1,
		pvp = 1,
		mission = 2,
		pvp_win = 3,
		mission_win = 4,
		headshot = 5,
		upgrade_base = 6,
		upgrade_weapon = 7,
		use_props = 8,
		kill_enemy_assault_sniper = 9,
		kill_enemy_tesla_heavy = 10,
		half_time_mission = 11,
		pvp_win_inarow = 12
	}

	/// <summary>
	/// DoGetBonus switches on these values; None has no case there, so it grants nothing, although
	/// the game is still saved.
	/// </summary>
	public enum ActivitiesRewardType
	{
		None = -1,
		sc = 1,
		hc = 2,
		medical = 3,
		knife = 4,
		rocket = 5,
		greande = 6
	}

	/// <summary>
	/// Assigned in Awake, so Instance is null until this component has woken, and a later instance
	/// replaces an earlier one.
	/// </summary>
	private static DailyActivitiesManager _instance; 
	public static DailyActivitiesManager Instance{
		get{ 
			return _instance;
		}
	}

	/// <summary>
	/// Holds definitions and progress from the last download. It is emptied in Awake and at the
	/// start of each download, and left empty if parsing fails.
	/// </summary>
	public List<DailyActivitiesItem> activities;
	/// <summary>
	/// Stays null until an event entry's window contains the current time. Its item list holds the
	/// same objects as activities, so progress on one shows in the other.
	/// </summary>
	public DailyActivitiesEvent eventActivities;

	/// <summary>
	/// Read by TryNotifyHalfTimeMission as the seconds left in the mission; nothing in this class
	/// writes it.
	/// </summary>
	public int seconds;
	public int winTimes;

	/// <summary>
	/// The item whose reward is being paid. PreGetBonus sets it before DoGetBonus reads it.
	/// </summary>
	public DailyActivitiesItem currentReceivedBonus;

	/// <summary>
	/// Priority order for GOTOUpgradeWeapon: the first type here that has an equipped weapon
	/// decides which weapon is opened.
	/// </summary>
	private static readonly List<WeaponType> DisplayedTypes = new List<WeaponType>() {WeaponType.Assault, WeaponType.Sniper, WeaponType.Energy, WeaponType.Heavy};
	void Awake()
	{
		_instance = this;
		activities = new List<DailyActivitiesItem>();
	}

	void Start()
	{

	}

	/// <summary>
	/// Both resets run before the screen switch, so the plates the screen builds show progress and
	/// event state that are already cleared.
	/// </summary>
	public void GOTODailyActivitiesScreen()
	{
		TryResetProgress(EnvComponent.Instance.now);
		TryResetEventData(EnvComponent.Instance.now);
		ScreensManager.Instance.SwitchTo<GlucnActivitiesScreen>();
	}

	/// <summary>
	/// Performs the daily rollover. The saved string has the yyyy-MM-dd-HH-mm-ss form, so splitting
	/// on '-' gives six parts, and the first three are year, month and day. That day's 23:59:59
	/// becomes the deadline compared with now. Nothing happens while activities is empty, so a call
	/// made before the download finishes neither resets nor records a date.
	/// </summary>
	public void TryResetProgress(System.DateTime now)
	{
		if(activities.Count > 0)
		{
			string currentDateStr = AGlucnUtils.GetCustomData("DailyActivitiesCurrentDate");
			System.DateTime currentDate;
			if(string.IsNullOrEmpty(currentDateStr))
			{
				GlucnDebug.LogError("TryResetProgress currentDateStr is null!");
				AGlucnUtils.SaveCustomData("DailyActivitiesCurrentDate",now.ToString("yyyy-MM-dd-HH-mm-ss"));
				currentDate = new System.DateTime(now.Year,now.Month,now.Day,23,59,59);
			}
			else
			{
				GlucnDebug.LogError("TryResetProgress get: DailyActivitiesCurrentDate  date from local save data");
				string[] dates = currentDateStr.Split('-');
				currentDate = new System.DateTime(System.Convert.ToInt32(dates[0]),System.Convert.ToInt32(dates[1]),System.Convert.ToInt32(dates[2]),23,59,59);
			}
			
			GlucnDebug.LogError("TryResetProgress now = " + now);
			GlucnDebug.LogError("TryResetProgress currentDate = " + currentDate);
			
			if(TimeUtils.IsAfterExpireTime1(now,currentDate))
			{
				GlucnDebug.LogError("TryResetProgress need to reset datas");
				// A claimable item is cleared only if its reward was taken, so a finished but
				// unclaimed item survives the rollover. An unfinished item just loses its partial
				// count.
				foreach(DailyActivitiesItem dai in activities)
				{
					if(dai.CanClaim())
					{
						if(dai.AlreadyGet)
						{
							dai.CurrentAmount = 0;
							dai.AlreadyGet = false;
						}
					}
					else
					{
						if(dai.CurrentAmount != 0)
						{
							dai.CurrentAmount = 0;
							dai.AlreadyGet = false;
						}
					}
				}
				// Saving now moves the deadline to the end of today for the next check.
				AGlucnUtils.SaveCustomData("DailyActivitiesCurrentDate",now.ToString("yyyy-MM-dd-HH-mm-ss"));
			}
				
		}
	}

	/// <summary>
	/// Keeps the saved event keys in step with eventActivities. With no current event but a saved
	/// expiry, event items are reset and both keys are cleared, so that branch runs once per ended
	/// event. With a current event that has items, its end time is saved. Event items are reset
	/// when the event name differs from the saved one, and the new name is then stored.
	/// </summary>
	public void TryResetEventData(System.DateTime now)
	{
		string expireDateStr = AGlucnUtils.GetCustomData("DailyActivitiesEventExpireDate");
		string eventName = AGlucnUtils.GetCustomData("DailyActivitiesEventName");
		if(eventActivities == null)
		{
			if(!string.IsNullOrEmpty(expireDateStr))
			{
				GlucnDebug.LogError("TryResetEventData not in the event time,need to be reset all datas");
				ResetAllDatasExceptNormalActivities();
				//save null datas
				AGlucnUtils.SaveCustomData("DailyActivitiesEventExpireDate",string.Empty);
				AGlucnUtils.SaveCustomData("DailyActivitiesEventName",string.Empty);
				
			}
		}
		else
		{
			if(eventActivities.eventDailyActivities.Count > 0)
			{
				//save new datas
				AGlucnUtils.SaveCustomData("DailyActivitiesEventExpireDate",eventActivities.EndTime.ToString("yyyy-MM-dd-HH-mm-ss"));
				if(eventName != eventActivities.EventName)
				{
					GlucnDebug.LogError("TryResetEventData current event is not the same event,need to be reset all datas");
					ResetAllDatasExceptNormalActivities();
				}
				
				AGlucnUtils.SaveCustomData("DailyActivitiesEventName",eventActivities.EventName);

				GlucnDebug.LogError("TryResetEventData save event end time and event name");
			}
		}
	}
	
	/// <summary>
	/// Clears progress and claim state only for items whose hidden flag is set; all other items
	/// keep their values.
	/// </summary>
	public void ResetAllDatasExceptNormalActivities()
	{
		foreach(DailyActivitiesItem t in activities)
		{
			if(t.hidden)
			{
				t.CurrentAmount = 0;
				t.AlreadyGet = false;
			}
		}
	}
	
	/// <summary>
	/// Adds one to the first item of this type. Hidden items and types with no item are ignored,
	/// and the count is not capped at the target here.
	/// </summary>
	public void NotifyActivitiesManager(ActivitiesType aType)
	{
		DailyActivitiesItem item = GetItemByType(aType);
		if(item != null && !item.IsHidden)
		{
			GlucnDebug.LogError("notify activities do count,aType = " + aType);
			item.CurrentAmount++;
		}
	}

	/// <summary>
	/// Zeroes the count even for hidden items, and leaves AlreadyGet unchanged.
	/// </summary>
	public void ResetActivityProgress(ActivitiesType aType)
	{
		DailyActivitiesItem item = GetItemByType(aType);
		if(item != null)
		{
			GlucnDebug.LogError("reset activities count,aType = " + aType);
			item.CurrentAmount = 0;
		}
	}

	/// <summary>
	/// Credits half_time_mission when the time used is at most half the mission's time limit.
	/// Example: a limit of 300 with seconds at 180 gives useTime 120 against halfTime 150, so it
	/// counts; with 100 seconds left, useTime is 200 and it does not. Integer division rounds
	/// halfTime down, so a 301-second limit also has halfTime 150.
	/// </summary>
	public void TryNotifyHalfTimeMission()
	{
		int missionTargetTime = PrototypeGame.Mission.Ref.time;
		int halfTime = missionTargetTime/2;
		int leftSeconds = seconds;
		int useTime = missionTargetTime - leftSeconds;

		GlucnDebug.LogError("mission target time = " + missionTargetTime + " left seconds = " + leftSeconds + " useTime = " + useTime  + " halfTime = " + halfTime);

		if(useTime <= halfTime)
		{
			NotifyActivitiesManager(ActivitiesType.half_time_mission);
		}

	}

	/// <summary>
	/// Linear search that returns the first match or null; a second item of the same type is never
	/// found.
	/// </summary>
	public DailyActivitiesItem GetItemByType(ActivitiesType aType)
	{
		foreach(DailyActivitiesItem dai in activities)
		{
			if(dai.ActivityType == aType)
			{
				return dai;
			}
		}
		return null;
	}

	/// <summary>
	/// Opens the upgrade screen initialised with the descriptor of the equipped base.
	/// </summary>
	public void GOTOUpgradeBase()
	{
		ScreensManager.Instance.SwitchTo<UpgradesScreen>((s) =>
		                                                 {
			(s as UpgradesScreen).Init(Env.play.GetEquippedBaseDescriptor());
		}, false, true);
	}

	/// <summary>
	/// Chooses the weapon by type priority rather than inventory order. For each DisplayedTypes
	/// entry it scans all equipped ids, so an equipped Assault weapon wins even if a Sniper comes
	/// first in the inventory list.
	/// </summary>
	public void GOTOUpgradeWeapon()
	{
		Zenmetor.ContractKiller3.Model.PlayerWeaponRef weaponRef = null;
		var equippedWeaponIds = Env.play.rules.gameState.Inventory.GetEquippedWeaponIds().ToList();
		foreach (var type in DisplayedTypes)
		{
			foreach (var equippedWeaponId in equippedWeaponIds)
			{
				var playerWeaponRef = Env.play.reference.Get<Zenmetor.ContractKiller3.Model.PlayerWeaponRef>(equippedWeaponId);
				if (playerWeaponRef.type == type)
				{
					weaponRef = playerWeaponRef;
					break;
				}
			}
			// Stops the outer loop once a type has matched; the inner break only leaves the id
			// scan.
			if (weaponRef != null) break;
		}
		PlayerWeaponDescriptor descriptor =  Env.player.GetWeapon(weaponRef.id);
		Utils.FindObjectOfType<ScreensManager>().SwitchTo<UpgradesScreen>((obj) => {                   
		            (obj as UpgradesScreen).Init(descriptor);
		});
	}

	/// <summary>
	/// Order matters: DoGetBonus reads currentReceivedBonus, so it is set first. The dialog then
	/// shows the item's sprite and amount. Marking the item as claimed is left to the caller.
	/// </summary>
	public void PreGetBonus(DailyActivitiesItem dai)
	{
		currentReceivedBonus = dai;
		DoGetBonus();

		DailyBonusReceivedDialog.Create(currentReceivedBonus.SpriteName ,currentReceivedBonus.RewardAmount);
	}

	/// <summary>
	/// Currencies go through AddCurrency tagged DAILY_ACTIVITIES. Consumables are added to the
	/// inventory, and MessageCountableAmountChanged is sent with the new total so listeners can
	/// refresh. The offline save runs after every reward type.
	/// </summary>
	public void DoGetBonus()
	{
		int rewardAmount = currentReceivedBonus.RewardAmount;
		switch(currentReceivedBonus.RewardType)
		{
		case ActivitiesRewardType.hc:
			Env.play.rules.AddCurrency(rewardAmount,Zenmetor.ContractKiller3.Model.CountableItem.Type.hc,Zenmetor.ContractKiller3.Game.Server.CurrencySource.DAILY_ACTIVITIES);
			break;
		case ActivitiesRewardType.sc:
			Env.play.rules.AddCurrency(rewardAmount,Zenmetor.ContractKiller3.Model.CountableItem.Type.sc,Zenmetor.ContractKiller3.Game.Server.CurrencySource.DAILY_ACTIVITIES);
			break;
		case ActivitiesRewardType.knife:
			Env.play.rules.gameState.Inventory.AddCountableItem(Zenmetor.ContractKiller3.Model.CountableItem.Type.knife,rewardAmount);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(Zenmetor.ContractKiller3.Model.CountableItem.id(Zenmetor.ContractKiller3.Model.CountableItem.Type.knife), Env.play.rules.GetAmount(Zenmetor.ContractKiller3.Model.CountableItem.Type.knife));
			break;
		case ActivitiesRewardType.greande:
			Env.play.rules.gameState.Inventory.AddCountableItem(Zenmetor.ContractKiller3.Model.CountableItem.Type.sticky_grenade,rewardAmount);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(Zenmetor.ContractKiller3.Model.CountableItem.id(Zenmetor.ContractKiller3.Model.CountableItem.Type.sticky_grenade), Env.play.rules.GetAmount(Zenmetor.ContractKiller3.Model.CountableItem.Type.sticky_grenade));
			break;
		case ActivitiesRewardType.medical:
			Env.play.rules.gameState.Inventory.AddCountableItem(Zenmetor.ContractKiller3.Model.CountableItem.Type.medkit,rewardAmount);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(Zenmetor.ContractKiller3.Model.CountableItem.id(Zenmetor.ContractKiller3.Model.CountableItem.Type.medkit), Env.play.rules.GetAmount(Zenmetor.ContractKiller3.Model.CountableItem.Type.medkit));
			break;
		case ActivitiesRewardType.rocket:
			Env.play.rules.gameState.Inventory.AddCountableItem(Zenmetor.ContractKiller3.Model.CountableItem.Type.law_rocket,rewardAmount);
			GameMessenger.Get<MessageCountableAmountChanged>().Send(Zenmetor.ContractKiller3.Model.CountableItem.id(Zenmetor.ContractKiller3.Model.CountableItem.Type.law_rocket), Env.play.rules.GetAmount(Zenmetor.ContractKiller3.Model.CountableItem.Type.law_rocket));
			break;
		}

		EnvComponent.Instance.SaveOfflineGame();
	}



	/// <summary>
	/// Rebuilds activities from JSON whose DailyActivities object is keyed "1" to "n". Keys are
	/// read in that sequence, so a gap in the numbering yields a null entry and throws. Numeric
	/// fields arrive as strings and are converted. Any exception clears the whole list.
	/// </summary>
	public void OnDailyActivitiesDownloaded(WWW www)
	{
		
		activities.Clear();
		try
		{
			Hashtable daHt = (AGlucnJson.jsonDecode(www.text) as Hashtable)["DailyActivities"] as Hashtable;
			if(daHt.Count > 0)
			{
				for(int i = 0;i<daHt.Count;i++)
				{
					Hashtable daItem = (Hashtable)daHt[(i+1).ToString()];
					string id = daItem["id"] as string;
					
					string activityType = daItem["activities_type"] as string;
					int targetAmount = System.Convert.ToInt32(daItem["target_amount"] as string);
					int rewardAmount = System.Convert.ToInt32(daItem["reward_amount"] as string);
					string rewardType = daItem["reward_type"] as string;
					string activitiesDes = daItem["activities_des"] as string;
					bool hidden = System.Convert.ToBoolean(daItem["hidden"]);
					
					DailyActivitiesItem dai = new DailyActivitiesItem(id,activityType,targetAmount,rewardAmount,rewardType,activitiesDes,hidden);
					activities.Add(dai);
					
					GlucnDebug.LogDebug("id = " + id);
					GlucnDebug.LogDebug("activities_type = " + activityType + " target_amount = " + targetAmount + " activities_des = " + activitiesDes);
					GlucnDebug.LogDebug("reward_amount = " + rewardAmount + " reward_type = " + rewardType + " hidden = " + hidden);
					GlucnDebug.LogDebug("--------------------------------------");
				}
				
				// Chained here, after all entries have parsed, because event entries look up items
				// in activities.
				StartCoroutine(AGlucnDownloadManager.Download(AGlucnDownloadManager.DailyActivitiesEventAddress(),OnDailyActivitiesEventDownloaded));
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
			activities.Clear();
		}
	}

	/// <summary>
	/// Parses DailyActivitiesEvent entries keyed like the activities. Each entry whose start-end
	/// window contains now builds a new eventActivities, so when several match, the last one wins.
	/// Activity group names are split on commas, and only types that have a loaded item are added.
	/// If no entry matches, eventActivities keeps whatever it held before. On an exception the
	/// event's items are cleared, but the event object stays.
	/// </summary>
	public void OnDailyActivitiesEventDownloaded(WWW www)
	{
		try
		{
			Hashtable daHt = (AGlucnJson.jsonDecode(www.text) as Hashtable)["DailyActivitiesEvent"] as Hashtable;
			if(daHt.Count > 0)
			{
				for(int i = 0;i<daHt.Count;i++)
				{
					Hashtable daItem = (Hashtable)daHt[(i+1).ToString()];
					string startTime = daItem["StartTime"] as string;
					string endTime = daItem["EndTime"] as string;
					string activityGroup = daItem["Activities_Group"] as string;
					string eventName = daItem["EventName"] as string;
					
					if(TimeUtils.IsBetweenTime(EnvComponent.Instance.now,startTime,endTime))
					{
						eventActivities = new DailyActivitiesEvent(TimeUtils.ConvertFromStringWithSplit(startTime,","),TimeUtils.ConvertFromStringWithSplit(endTime,","),eventName);
						string[] activityTypes = activityGroup.Split(',');
						for(int t = 0;t<activityTypes.Length;t++)
						{
							DailyActivitiesItem item = GetItemByType(AGlucnTools.ParseGlucnEnum<ActivitiesType>(activityTypes[t]));
							if(item != null)
							{
								eventActivities.eventDailyActivities.Add(item);
							}
						}

						GlucnDebug.LogError("----------Current Event Activities-----------------");
						foreach(DailyActivitiesItem eda in eventActivities.eventDailyActivities)
						{
							GlucnDebug.LogError(eda.ActivityType.ToString());
						}
					}
				}
				

			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
			if(eventActivities != null)
			{
				eventActivities.eventDailyActivities.Clear();
			}
		}
	}

	/// <summary>
	/// Needs eventActivities to be set; it reports whether now falls between its start and end.
	/// </summary>
	public bool CheckEventTime()
	{
		if(TimeUtils.IsBetweenTime(EnvComponent.Instance.now,eventActivities.StartTime,eventActivities.EndTime))
		{
			return true;
		}
		return false;
	}
}
