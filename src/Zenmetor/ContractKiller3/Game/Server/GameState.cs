/*
 * Root serializable save state for one player. It gathers profile fields, progress counters, and
 * nested inventory, player, settings, tutorial, achievement and watchdog data. Nested objects
 * start with default instances here, and GameStateFactory fills them for new games.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Game.Server
{
	[Serializable]
	public class GameState
	{
		/// <summary>
		/// Save format version, kept in major.minor.patch form.
		/// </summary>
		public string version = "1.1.0"; // format major.minor.patch
		public string nickname;
		public bool nicknameChanged;
		public bool medcialFirstUsed;
		public bool installRewards510;
		public int pvpWinPoints;
		public int AP;
		public int consecutiveWins;
		public int consecutivePvpFinds;
		public DateTime lastRequestTime;
		public string ActiveMissionID;
		public string LastPlayedMissionID;
		public bool RatedOrDenied;
		public InventoryData Inventory = new InventoryData();
		public PlayerData PlayerData = new PlayerData();
		public GameSettingsData gameSettingsData = new GameSettingsData();
		public BragData		BragData = new BragData();
		public List<RevengedMailData> RevengedMails = new List<RevengedMailData>();
		public List<WatchdogItem> WatchdogItems = new List<WatchdogItem>();
		/// <summary>
		/// Has no initializer, so it stays null until something assigns it.
		/// </summary>
		public DuelData ActiveDuelData;
		public bool isFullEngergyCVAViewed;
		public TutorialData TutorialData = new TutorialData();
		public AchievementsData AchievementsData = new AchievementsData();
		public int LoseCount;
		public int pvpRating; 
	}
}
