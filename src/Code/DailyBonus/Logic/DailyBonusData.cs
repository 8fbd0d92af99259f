/*
 * Holds one day's daily bonus reward as a raw item string plus a count. It translates that string
 * into a BonusItemType, a localized name and a sprite name. ItemType does the string match, and
 * ItemName and SpriteName each switch on its result. An unrecognised string therefore gives None
 * and empty strings for both.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusData {
	
	private int dayNum;
	private string itemType;
	private int itemCount;
	
	static private Dictionary<string,int> imageIndexMapping;
	
	/// <summary>
	/// Values are stored as given; the day number and count are not checked.
	/// </summary>
	public DailyBonusData(int dayNum, string itemType, int itemCount) 
	{
		this.dayNum = dayNum;
		this.itemType = itemType;
		this.itemCount = itemCount;
	}
	
	public int ItemCount
	{ 
		get
		{
			return itemCount;
		}
	}
	
	public int DayNum
	{ 
		get
		{
			return dayNum;
		}
	}
	
	/// <summary>
	/// Pvp_3rd takes the LID_DIAMONDS text and Grenade uses a tutorial title key; None gives an
	/// empty string.
	/// </summary>
	public string ItemName
	{ 
		get
		{
			switch (ItemType)
			{
			case DailyBonusManager.BonusItemType.HC:
				return AGlucnUtils.GetString("glucn_hc_text");
			case DailyBonusManager.BonusItemType.SC:
				return AGlucnUtils.GetString("glucn_sc_text");
			case DailyBonusManager.BonusItemType.Knife:
				return AGlucnUtils.GetString("glucn_knife_text");
			case DailyBonusManager.BonusItemType.Pvp_3rd:
				return AGlucnUtils.GetString("LID_DIAMONDS");
			case DailyBonusManager.BonusItemType.Grenade:
				return AGlucnUtils.GetString("LID_TM_TITLE_MISSION_GRENADE_TUTORIAL");
			case DailyBonusManager.BonusItemType.Medkit:
				return AGlucnUtils.GetString("glucn_medical_text");
			case DailyBonusManager.BonusItemType.Rocket:
				return AGlucnUtils.GetString("glucn_rocket_text");
			default:
				return string.Empty;
			}
		}
	}
	
	public string SpriteName
	{ 
		get
		{
			switch (ItemType)
			{
			case DailyBonusManager.BonusItemType.HC:
				return "HCIcon";
			case DailyBonusManager.BonusItemType.SC:
				return "SCLarge2";
			case DailyBonusManager.BonusItemType.Knife:
				return "ConsumableThrowingKnives1";
			case DailyBonusManager.BonusItemType.Pvp_3rd:
				return "3rdCIcon";
			case DailyBonusManager.BonusItemType.Grenade:
				return "StickyGreande";
			case DailyBonusManager.BonusItemType.Medkit:
				return "ConsumableMedKits1";
			case DailyBonusManager.BonusItemType.Rocket:
				return "LAWRoketLauncher1";
			default:
				return string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive: "sc" maps to SC, but "SC" falls through to None. The
	/// string "pvp" maps to Pvp_3rd.
	/// </summary>
	public DailyBonusManager.BonusItemType ItemType
	{
		get
		{
			switch(itemType)
			{
			case "sc":
				return DailyBonusManager.BonusItemType.SC;
			case "hc":
				return DailyBonusManager.BonusItemType.HC;
			case "knife":
				return DailyBonusManager.BonusItemType.Knife;
			case "pvp":
				return DailyBonusManager.BonusItemType.Pvp_3rd;
			case "grenade":
				return DailyBonusManager.BonusItemType.Grenade;
			case "medkit":
				return DailyBonusManager.BonusItemType.Medkit;
			case "rocket":
				return DailyBonusManager.BonusItemType.Rocket;
			}
			return DailyBonusManager.BonusItemType.None;
		}
	}
}
