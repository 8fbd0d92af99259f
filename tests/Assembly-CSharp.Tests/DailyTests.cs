using System;
using System.IO;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issue 10: the China build's daily activities, daily bonus, notices and achievements.
	public class DailyTests
	{
		const string ACTIVITIES = "{\"DailyActivities\":{"
			+ "\"1\":{\"id\":\"1\",\"activities_type\":\"upgrade_base\",\"target_amount\":\"2\",\"reward_amount\":\"500\",\"reward_type\":\"sc\",\"activities_des\":\"glucn_da_upgrade_base\",\"hidden\":false},"
			+ "\"2\":{\"id\":\"2\",\"activities_type\":\"mission\",\"target_amount\":\"3\",\"reward_amount\":\"5\",\"reward_type\":\"hc\",\"activities_des\":\"glucn_da_mission\",\"hidden\":false},"
			+ "\"3\":{\"id\":\"3\",\"activities_type\":\"headshot\",\"target_amount\":\"10\",\"reward_amount\":\"2\",\"reward_type\":\"knife\",\"activities_des\":\"glucn_da_headshot\",\"hidden\":true}}}";

		// Boots a saved player, has the boot component fetch the activities (and one event window) from files on this machine
		// and starts again: the landing shows its activities button when they came before it.
		internal static DailyActivitiesManager StartWithActivities(DateTime eventStart, DateTime eventEnd, string eventGroup = "headshot")
		{
			GameRun.StartSavedPlayer();
			DailyActivitiesManager manager = FetchActivities(eventStart, eventEnd, eventGroup);
			GameRun.Start();
			return manager;
		}

		internal static DailyActivitiesManager FetchActivities(DateTime eventStart, DateTime eventEnd, string eventGroup = "headshot")
		{
			string events = "{\"DailyActivitiesEvent\":{\"1\":{\"StartTime\":\"" + eventStart.ToString("yyyy,M,d,H,m,s") + "\",\"EndTime\":\"" + eventEnd.ToString("yyyy,M,d,H,m,s")
				+ "\",\"Activities_Group\":\"" + eventGroup + "\",\"EventName\":\"spring\"}}}";
			string activitiesFile = Path.Combine(Application.persistentDataPath, "DailyActivities.json");
			string eventFile = Path.Combine(Application.persistentDataPath, "DailyActivitiesEvent.json");
			File.WriteAllText(activitiesFile, ACTIVITIES);
			File.WriteAllText(eventFile, events);
			Environment.SetEnvironmentVariable("CK3_DAILY_ACTIVITIES_URL", new Uri(activitiesFile).AbsoluteUri);
			Environment.SetEnvironmentVariable("CK3_DAILY_ACTIVITIES_EVENT_URL", new Uri(eventFile).AbsoluteUri);
			DailyActivitiesManager manager = DailyActivitiesManager.Instance;
			manager.activities.Clear();
			manager.eventActivities = null;
			try
			{
				EnvComponent.Instance.Startup();
				WaitForDownloads(() => manager.activities.Count == 3 && (manager.eventActivities != null || eventStart > DateTime.Now || eventEnd < DateTime.Now));
				int frames = 0;
				WaitForDownloads(() => manager.eventActivities != null || ++frames > 30);
			}
			finally
			{
				Environment.SetEnvironmentVariable("CK3_DAILY_ACTIVITIES_URL", null);
				Environment.SetEnvironmentVariable("CK3_DAILY_ACTIVITIES_EVENT_URL", null);
			}
			return manager;
		}

		[Fact]
		public void DailyActivityCountedFromUpgradesIsClaimedOnceAndItsRewardSaved()
		{
			DailyActivitiesManager manager = StartWithActivities(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;

			DailyActivitiesPlate[] plates = OpenActivities();
			Assert.Equal(3, plates.Length);
			Assert.Equal("0/2", plates[0].ProcessLabel.nonLocalizedText);
			Assert.True(plates[2].EventGroup.activeSelf);
			Assert.False(plates[0].ReceivedButton.gameObject.activeInHierarchy);

			// Two base upgrades bought (UpgradesScreen.Buy counts each before buying: issue 6's screen).
			manager.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.upgrade_base);
			manager.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.upgrade_base);
			manager.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.mission);

			GameRun.Tap("ButtonBack");
			plates = OpenActivities();
			DailyActivitiesPlate plate = plates[0];
			Assert.Equal("2/2", plate.ProcessLabel.nonLocalizedText);
			Assert.Equal("1/3", plates[1].ProcessLabel.nonLocalizedText);
			Assert.False(plates[1].ReceivedButton.gameObject.activeInHierarchy);
			GameRun.Tap(plate.ReceivedButton);

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyBonusReceivedDialog>());
			Assert.False(plate.ReceivedButton.gameObject.activeSelf);
			Assert.True(manager.activities[0].AlreadyGet);
			Assert.Equal(sc + 500, Env.play.rules.gameState.Inventory.SoftCurrency);
			GameRun.Start();
			Assert.Equal(sc + 500, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.True(manager.activities[0].AlreadyGet);
		}

		[Fact]
		public void ANewDayResetsClaimedAndUnfinishedActivitiesButKeepsUnclaimedRewards()
		{
			DailyActivitiesManager manager = StartWithActivities(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
			DailyActivitiesItem claimed = manager.activities[0], unfinished = manager.activities[1], unclaimed = manager.activities[2];
			DateTime today = DateTime.Now;
			manager.TryResetProgress(today);
			claimed.CurrentAmount = 2;
			claimed.AlreadyGet = true;
			unfinished.CurrentAmount = 1;
			unclaimed.CurrentAmount = 10;

			manager.TryResetProgress(today.AddMinutes(1));
			Assert.Equal(1, unfinished.CurrentAmount);
			Assert.True(claimed.AlreadyGet);

			manager.TryResetProgress(today.Date.AddDays(1).AddHours(8));
			Assert.Equal(0, claimed.CurrentAmount);
			Assert.False(claimed.AlreadyGet);
			Assert.Equal(0, unfinished.CurrentAmount);
			Assert.Equal(10, unclaimed.CurrentAmount);
			Assert.True(unclaimed.CanClaim());
			Assert.Equal(today.Date.AddDays(1).AddHours(8).ToString("yyyy-MM-dd-HH-mm-ss"), AGlucnUtils.GetCustomData(Configs.DailyActivities.DAILY_ACTIVITIES_CURRENT_DATE));
		}

		[Fact]
		public void EventActivitiesShowOnlyInTheirWindowAndResetWhenItIsOver()
		{
			DailyActivitiesManager manager = StartWithActivities(DateTime.Now.AddHours(-1), DateTime.Now.AddDays(2));
			Assert.False(manager.activities[2].IsHidden);
			OpenActivities();
			Assert.Equal("spring", AGlucnUtils.GetCustomData(Configs.DailyActivities.DAILY_ACTIVITIES_EVENT_NAME));
			manager.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.headshot);
			Assert.Equal(1, manager.activities[2].CurrentAmount);

			FetchActivities(DateTime.Now.AddDays(-5), DateTime.Now.AddDays(-1));
			Assert.Null(manager.eventActivities);
			Assert.True(manager.activities[2].IsHidden);
			manager.NotifyActivitiesManager(DailyActivitiesManager.ActivitiesType.headshot);
			GameRun.Tap("ButtonBack");
			Assert.Equal(2, OpenActivities().Length);
			Assert.Equal(0, manager.activities[2].CurrentAmount);
			Assert.Equal(string.Empty, AGlucnUtils.GetCustomData(Configs.DailyActivities.DAILY_ACTIVITIES_EVENT_NAME));
		}

		// An event that also names a type the day's activities lack still shows the ones they have.
		[Fact]
		public void AnEventNamingAnActivityNotDownloadedKeepsTheOthers()
		{
			StartWithActivities(DateTime.Now.AddHours(-1), DateTime.Now.AddDays(2), "pvp,headshot");
			DailyActivitiesPlate[] plates = OpenActivities();
			Assert.Equal(3, plates.Length);
			Assert.True(plates[2].EventGroup.activeSelf);
		}

		// The landing screen's activities button.
		static DailyActivitiesPlate[] OpenActivities()
		{
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.Tap("ButtonActivities");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is GlucnActivitiesScreen);
			return ((GlucnActivitiesScreen)ScreensManager.Instance.GetCurrentScreen()).UIGrid.GetComponentsInChildren<DailyActivitiesPlate>();
		}

		// The downloads (WWW) run in the background: frames with a little real time between them, until done (or a while).
		internal static void WaitForDownloads(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				System.Threading.Thread.Sleep(10);
				GameRun.RunFrames(1);
			}
			GameRun.RunFrames(2);
		}

		// Has the boot component fetch a file of this machine from the address the setting names, then starts again (the landing shows what came).
		internal static void FetchAndRestart(string setting, string json, Func<bool> fetched)
		{
			Fetch(setting, json, fetched);
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() != null);
		}

		internal static void Fetch(string setting, string json, Func<bool> fetched)
		{
			string file = Path.Combine(Application.persistentDataPath, setting + ".json");
			File.WriteAllText(file, json);
			Environment.SetEnvironmentVariable(setting, new Uri(file).AbsoluteUri);
			DailyBonusManager.Instance.normalDailyBonus.Clear();
			DailyBonusManager.Instance.eventBonus = null;
			NoticeManager.Instance.Notices.Clear();
			try
			{
				EnvComponent.Instance.Startup();
				WaitForDownloads(fetched);
			}
			finally
			{
				Environment.SetEnvironmentVariable(setting, null);
			}
		}

		const string BONUS = "{\"DailyBonus\":{\"normal\":{\"1\":{\"item_type\":\"sc\",\"item_count\":\"300\"},\"2\":{\"item_type\":\"knife\",\"item_count\":\"2\"}},"
			+ "\"event\":{\"EventName\":\"spring\",\"StartTime\":\"2000,1,1\",\"EndTime\":\"2100,1,1\",\"Days\":{\"1\":{\"item_type\":\"hc\",\"item_count\":\"5\"}}}}}";

		[Fact]
		public void DailyBonusButtonsGrantTodaysBonusOnceAndItIsSaved()
		{
			GameRun.StartSavedPlayer();
			FetchAndRestart("CK3_DAILY_BONUS_URL", BONUS, () => DailyBonusManager.Instance.normalDailyBonus.Count == 2 && DailyBonusManager.Instance.eventBonus != null);
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();
			InventoryData inventory = Env.play.rules.gameState.Inventory;
			int sc = inventory.SoftCurrency, hc = inventory.HardCurrency;
			Assert.True(landing.NormalDailyBonusButton.activeSelf);
			Assert.True(landing.EventDailyBonusButton.activeSelf);

			GameRun.Tap("ButtonDailyBonus");
			GameRun.Tap("DailyBonusReceivedDialog/ButtonOK");
			GameRun.Tap("ButtonDailyBonus");
			Assert.Null(UnityEngine.Object.FindObjectOfType<DailyBonusReceivedDialog>());
			GameRun.Tap("ButtonEventDailyBonus");
			GameRun.Tap("DailyBonusReceivedDialog/ButtonOK");
			GameRun.Tap("ButtonEventDailyBonus");

			Assert.Equal(sc + 300, inventory.SoftCurrency);
			Assert.Equal(hc + 5, inventory.HardCurrency);
			GameRun.Start();
			Assert.Equal(sc + 300, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(hc + 5, Env.play.rules.gameState.Inventory.HardCurrency);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			Assert.False(((LandingScreen)ScreensManager.Instance.GetCurrentScreen()).NormalDailyBonusButton.activeSelf);
		}

		// The bonuses come after the landing was shown (the boot's download is late): shown again, it has their buttons.
		[Fact]
		public void BonusesThatComeLateShowTheirButtonsWhenTheLandingIsShownAgain()
		{
			GameRun.StartSavedPlayer();
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();
			Assert.False(landing.NormalDailyBonusButton.activeSelf);
			Fetch("CK3_DAILY_BONUS_URL", BONUS, () => DailyBonusManager.Instance.normalDailyBonus.Count == 2 && DailyBonusManager.Instance.eventBonus != null);
			GameRun.Tap("ButtonSettings");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is SettingsScreen);
			GameRun.Tap("ButtonBack");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() == landing);
			Assert.True(landing.NormalDailyBonusButton.activeSelf);
			Assert.True(landing.EventDailyBonusButton.activeSelf);
		}

		[Fact]
		public void TheNextDayGrantsTheNextBonusDayUntilAllAreTaken()
		{
			GameRun.StartSavedPlayer();
			FetchAndRestart("CK3_DAILY_BONUS_URL", BONUS, () => DailyBonusManager.Instance.normalDailyBonus.Count == 2 && DailyBonusManager.Instance.eventBonus != null);
			DailyBonusManager bonus = DailyBonusManager.Instance;
			string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
			GameRun.Tap("ButtonDailyBonus");
			GameRun.Tap("DailyBonusReceivedDialog/ButtonOK");
			int knives = Env.play.rules.GetAmount(CountableItem.Type.knife);

			AGlucnUtils.SaveCustomData(Configs.DailyBonus.CUSTOM_DATA_LAST_GET_NORMAL_BONUS_TIME, yesterday);
			Assert.False(bonus.CheckNormalBonusState("normal"));
			GameRun.Tap("ButtonDailyBonus");
			GameRun.Tap("DailyBonusReceivedDialog/ButtonOK");
			Assert.Equal(knives + 2, Env.play.rules.GetAmount(CountableItem.Type.knife));
			Assert.Equal(bool.TrueString, AGlucnUtils.GetCustomData(Configs.DailyBonus.CUSTOM_DATA_BONUS_FINISH));

			AGlucnUtils.SaveCustomData(Configs.DailyBonus.CUSTOM_DATA_LAST_GET_NORMAL_BONUS_TIME, yesterday);
			Assert.True(bonus.CheckNormalBonusState("normal"));
			GameRun.Tap("ButtonDailyBonus");
			Assert.Null(UnityEngine.Object.FindObjectOfType<DailyBonusReceivedDialog>());
			Assert.Equal(knives + 2, Env.play.rules.GetAmount(CountableItem.Type.knife));
			Assert.False(bonus.CheckNormalBonusState("spring"));
		}

		[Fact]
		public void NoticesFromTheOperatorShowOnceAtStartAndOnTheNoticeButton()
		{
			GameRun.StartSavedPlayer();
			Services.Play.showNoticeOnceTime = false;
			FetchAndRestart("CK3_NOTICE_URL", "{\"Notice\":{\"1\":{\"Title\":\"Update\",\"Text\":\"New maps\"},\"2\":{\"Title\":\"Event\",\"Text\":\"Double rewards\"}}}", () => NoticeManager.Instance.Notices.Count == 2);

			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is NoticeScreen);
			NoticeScreen notice = (NoticeScreen)ScreensManager.Instance.GetCurrentScreen();
			Assert.Equal("Update", notice.TitleLabel.nonLocalizedText);
			Assert.Equal("New maps\n\nEvent\nDouble rewards", notice.TextLabel.nonLocalizedText);
			GameRun.Tap("ButtonBack");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.Tap("ButtonNotice");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is NoticeScreen);
			NoticeManager.Instance.Notices.Clear();
		}

		internal static GlucnAchievementsPlate OpenAchievement(int id)
		{
			if (ScreensManager.Instance.GetCurrentScreen() is AchievementScreen)
			{
				GameRun.Tap("ButtonBack");
			}
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			GameRun.Tap("ButtonAchievements");
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is AchievementScreen);
			AchievementScreen screen = (AchievementScreen)ScreensManager.Instance.GetCurrentScreen();
			return Array.Find(screen.UIGrid.GetComponentsInChildren<GlucnAchievementsPlate>(), p => p.Item.id == id);
		}

		[Fact]
		public void HeadshotsCountTowardsTheAchievementWhoseRewardIsReceivedOnce()
		{
			GameRun.StartSavedPlayer();
			int medkits = Env.play.rules.GetAmount(CountableItem.Type.medkit);
			Env.play.ProcessAchievement(AchievementRef.Type.KillWithHeadshot, "30");
			GlucnAchievementsPlate plate = OpenAchievement(4);
			Assert.Equal("30/50", plate.CountLabel.nonLocalizedText);
			Assert.False(plate.ReceiveButton.gameObject.activeSelf);

			Env.play.ProcessAchievement(AchievementRef.Type.KillWithHeadshot, "25");
			GameRun.RunFrames(5);
			plate = OpenAchievement(4);
			Assert.Equal("55/50", plate.CountLabel.nonLocalizedText);
			Assert.True(plate.ReceiveButton.gameObject.activeSelf);
			GameRun.Tap(plate.ReceiveButton);
			Assert.False(plate.ReceiveButton.gameObject.activeSelf);

			Assert.Equal(medkits + 3, Env.play.rules.GetAmount(CountableItem.Type.medkit));
			Assert.True(plate.ReceivedMark.activeSelf);
			GameRun.Start();
			Assert.Equal(medkits + 3, Env.play.rules.GetAmount(CountableItem.Type.medkit));
			Assert.Equal(GlucnAchievementsItem.State.Received, OpenAchievement(4).Item.CurrentState);
		}

		[Fact]
		public void AchievementStatesFollowTheirRulesAndCountersAddUp()
		{
			GameRun.StartSavedPlayer();
			GlucnAchievementsManager.RegisterTime = DateTime.Now.AddHours(-100);
			Env.play.ProcessAchievement(AchievementRef.Type.WinPVP, "4");
			Env.play.ProcessAchievement(AchievementRef.Type.WinPVP, "6");
			Env.play.ProcessAchievement(AchievementRef.Type.CompleteContract, "2");

			Assert.Equal(10, GlucnAchievementsManager.GetCountOf(GlucnAchievementsItem.Type.WinPVP));
			Assert.Equal(2, GlucnAchievementsManager.GetCountOf(GlucnAchievementsItem.Type.CompleteContract));
			Assert.Equal(0, GlucnAchievementsManager.GetCountOf(GlucnAchievementsItem.Type.KillWithHeadshot));
			Assert.Equal(GlucnAchievementsItem.State.ToReceive, OpenAchievement(6).Item.CurrentState);
			Assert.Equal(GlucnAchievementsItem.State.Open, OpenAchievement(5).Item.CurrentState);
			Assert.Equal(GlucnAchievementsItem.State.ToReceive, OpenAchievement(7).Item.CurrentState);
			Assert.Equal(GlucnAchievementsItem.State.Closed, OpenAchievement(1).Item.CurrentState);
			Assert.Equal(GlucnAchievementsItem.State.Open, OpenAchievement(2).Item.CurrentState);

			Env.play.ResetAchievements();
			GameRun.RunFrames(5);
			Assert.Null(Env.play.rules.gameState.AchievementsData.GetProgress(AchievementRef.Type.WinPVP));
		}
	}
}
