using System;
using System.IO;
using System.Text;
using Services;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The boot level's component: starts Env and drives it every frame.
	public class EnvComponent : MonoBehaviour
	{
		private const string REFERENCE_CACHE = "reference.xml";

		public static EnvComponent Instance { get; private set; }

		public DateTime now
		{
			get { return NeedGetNow() ? DateTime.Now : Env.serverTime.UtcNow.ToLocalTime(); }
		}

		public bool NeedGetNow()
		{
			return Env.serverTime == null || !Env.serverTime.HasValidServerTime;
		}

		// The boot level is loaded again on a restart: the first component keeps running, a later one goes away.
		private void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			Instance = this;
			DontDestroyOnLoad(gameObject);
			// The boot object also carries the China build's daily activities and daily bonus managers.
			gameObject.AddComponent<DailyActivitiesManager>();
			gameObject.AddComponent<DailyBonusManager>();
			AGlucnTools.IAP.onPurchaseAnswered += OnPurchaseAnswered;
		}

		private void Start()
		{
			if (Instance != this)
				return;
			Startup();
			Env.Startup();
		}

		public void Startup()
		{
			Boot.online = Env.Online;
			LoadingLogger.Info("EnvComponent.Startup online=" + Boot.online);
			ADebug.Init();
			ANM_Wrapper.Init();
			BackKeyManager.Init();
			DownloadOperatorData();
		}

		// The China build's daily activities (then their event windows, see DailyActivitiesManager), daily bonus and notices come from the operator's addresses.
		public void DownloadOperatorData()
		{
			DailyActivitiesManager manager = GetComponent<DailyActivitiesManager>();
			StartCoroutine(AGlucnDownloadManager.Download(AGlucnDownloadManager.DailyActivitiesAddress(), manager.OnDailyActivitiesDownloaded));
			StartCoroutine(AGlucnDownloadManager.Download(AGlucnDownloadManager.DailyBonusAddress(), GetComponent<DailyBonusManager>().OnDailyBonusDownloaded));
			StartCoroutine(AGlucnDownloadManager.Download(AGlucnDownloadManager.NoticeAddress(), NoticeManager.Instance.OnNoticesDownloaded));
		}

		private void Update()
		{
			if (Instance != this)
				return;
			Env.Update();
			BackKeyManager.Instance.CheckBackKey();
		}

		private void OnApplicationPause(bool pause)
		{
			if (Instance == this)
				Env.OnApplicationPause(pause);
		}

		private void OnGUI()
		{
			if (Instance == this)
				Env.DrawUnityGUI();
		}

		public void SaveOfflineGame()
		{
			CGSOffline offline = Env.cgs as CGSOffline;
			if (offline != null && Env.flags.Has(EnvFlags.PlayStateLoaded))
				offline.SaveOfflineGame();
		}

		// The channel SDK's answer to a purchase (Java calls the boot object): Play grants or tells the player.
		private void OnPurchaseAnswered(string productId, bool paid)
		{
			if (paid)
				Env.play.OnPurchaseSuccessful();
			else
				Env.play.OnPurchaiseCanceled();
		}

		public byte[] LoadReference(string text)
		{
			string path = ReferenceCachePath();
			if (path != null && File.Exists(path))
				return File.ReadAllBytes(path);
			return Encoding.UTF8.GetBytes(text);
		}

		public void SaveReference(string s)
		{
			string path = ReferenceCachePath();
			if (path != null)
				File.WriteAllText(path, s, Encoding.UTF8);
		}

		public void UserAccountConflictPopup()
		{
			NetworkErrorDialog.Create(GlucnTextOnline.Instance.SyncErrorTitle, GlucnTextOnline.Instance.SyncErrorMessage, ErrorDialogType.Restart, Env.GlucnRestart);
		}

		private static string ReferenceCachePath()
		{
			return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, REFERENCE_CACHE);
		}
	}
}
