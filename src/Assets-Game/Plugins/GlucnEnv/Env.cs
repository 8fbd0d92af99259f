/*
 * Boots and restarts the game through one static hub that holds the running services and a shared
 * flag set. Startup creates the core services, then a chain of network callbacks runs
 * StartUpdateFlow, ProcessEnvironmentConfig, StartDCPUpdate, StartGameloadFlow, LoadPlayState,
 * OnStateLoaded, PrepareToStartGameplay and StartGamePlay, each step starting the next from a
 * success callback. StartupService refuses to start a second service of the same type, so flags
 * such as GameServicesStarted and SessionStarted keep re-runs of the chain from starting services
 * again. Update, OnApplicationPause and DrawUnityGUI pass each call on to the listed services once
 * EnvRunning is set. Restart reruns the whole chain, while SoftRestart waits for a connection and
 * resumes at StartGameloadFlow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Services.Network;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.Platform;
using Services;
using UnityEngine;
using zenmetor;
using zenmetor.Gluon;
using Logger=zenmetor.Gluon.Logger;
using Networking=Zenmetor.Platform.Networking;
using Logging=zenmetor.Gluon.Logging;


public static partial class Env
{
	public static string version;
	
	/// <summary>
	/// Shared state bits that the startup chain sets and tests to choose branches and skip work
	/// already done.
	/// </summary>
	public static FlagsWrapper<EnvFlags> flags = new FlagsWrapper<EnvFlags>();
	public static IDs ids = new IDs();
	public static string ab_group = "Unresolved";
	
	//Services list {
	public static Events events;
	public static QualitySettingsService qualitySettings;
	public static GameProperties props;
	public static Play play;
	public static Overrides overrides;
	public static ZenmetorOn gluon;
	public static CGS cgs;
	public static IAPs iaps;
	public static Netflow netflow;
	public static SessionWriter sessionWriter;
	public static RealTime realTime;
	public static ServerTime serverTime;
	public static RateMe rateMe;
	public static PlayTime playTime;
	public static AutoRestarter autoRestarter;
	public static Mail mail;
	public static MailDispatcher mailDispatcher;
	public static Watchdog watchdog;
	public static NetworkWatchdog networkWatchdog;
	public static Energy energy;
	public static SupplyCollector supplyCollector;
	public static Offers offers;
	public static Leaderboards leaderboards;
	public static Tutorial tutorial;
	public static ContextualTutorial contextualTutorial;
	public static Player player;
	public static Compatibility compatibility;
	public static GameAnalytics gameAnalytics;
	public static Playhaven playhaven;
	public static Notifications notifications;
	public static StaticData staticData;
	public static Achievements achievements;
	public static DLCFlow dlc;//services list }
	
	public static bool isBankOpen = false;
	public static bool isSidePanel = false;
	public static bool isPause = false;
	public static bool pauseAction = false;
	public static bool isContinue = false;
	public static bool isBattleLog = false;
	public static bool isOfferWallClosed = false;
	public static bool isTutorialText = false;
	public static bool isVIPText = false;
	/// <summary>
	/// Lets other code ask for a soft restart; Update clears it and runs SoftRestart on its next
	/// call, even before EnvRunning is checked.
	/// </summary>
	public static bool shouldSoftRestart = false;
	public static bool LoadingScreenText = false;
	
	// TStore
	public static IAPRef iapRef = null;
	/// <summary>
	/// Treated as online whenever the platform reports a non-empty network status string.
	/// </summary>
	public static bool Online{get{return !string.IsNullOrEmpty(AGlucnTools.Utils.GetNetworkStatus());}}
	
	/// <summary>
	/// Both sequences are kept so that a later SoftRestart can terminate the ones still pending
	/// before creating new ones.
	/// </summary>
	private static GameAction _timeoutSequence;
	private static GameAction _connectSequence;
	public static bool? canAvoidMaintenance = null;
	public static bool pvpLockedByThrottle = false;
	
    public static void Startup()
    {
        LoadingLogger.Info("Env.Startup");
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        props = GameProperties.Load();
        
        // These overwrite whatever GameProperties.Load returned, so every start runs online, with
        // asset bundles and the PROD endpoint.
        props.Online = true;
        props.UseAssetBundles = true;
        props.endPoint = Endpoint.PROD;
        Debug.Log("[Point]"+props.endPoint);
		
		// The props above are rewritten even on a repeated call; only the rest of startup is
		// skipped while EnvRunning is set.
		if(flags.Has(EnvFlags.EnvRunning))
			return;
		flags.Set(EnvFlags.EnvRunning);
		
        // With no network status, UsesOfflineProxy makes the offline gluon, cgs and mail
        // implementations get picked further down.
        if(!Online)
        {
            flags.Set(EnvFlags.UsesOfflineProxy);
            flags.Set(EnvFlags.SkipDCP);
            flags.Set(EnvFlags.SaveProgressionInOfflineBuild);
            flags.Set(EnvFlags.GameplayRunning);
        }
		
        // Compatibility is checked before the other services start, so an unsupported device only
        // gets the dialog.
        compatibility = StartupService<Compatibility>();
        if(!compatibility.CheckDeviceCompatibility())
        {
            StandardDialog.Create(
                        Strings.GetString("DEVICE NOT SUPPORTED"),
                        Strings.GetString("THE IPOD TOUCH (4TH GENERATION) IS NOT SUPPORTED AT THIS TIME, DUE TO MEMORY REQUIREMENTS."
                        +"\n\nPLEASE REFER TO THE APPSTORE PAGE FOR MORE INFO."));
            // Clearing EnvRunning keeps Update, OnApplicationPause and DrawUnityGUI from touching
            // the services.
            flags.Reset(EnvFlags.EnvRunning);
            return;
        }
		qualitySettings = StartupService<QualitySettingsService>();
		networkWatchdog = StartupService<NetworkWatchdog>();
		netflow = StartupService<Netflow>();
		// The offline types are assigned to the online-typed fields, so callers use one field
		// whichever variant runs.
		gluon = flags.Has(EnvFlags.UsesOfflineProxy) ? StartupService<ZenmetorOnOffline>() : StartupService<ZenmetorOn>();
		cgs = flags.Has(EnvFlags.UsesOfflineProxy) ? StartupService<CGSOffline>() : StartupService<CGS>();
		sessionWriter = StartupService<SessionWriter>();
		play = StartupService<Play>();
		realTime = StartupService<RealTime>();
		serverTime = StartupService<ServerTime>();
		overrides = StartupService<Overrides>();
		events = StartupService<Events>();
		dlc = StartupService<DLCFlow>();
		achievements = StartupService<Achievements>();
		
		// Resets UI state so values left by a previous run, such as before GlucnRestart calls
		// Startup again, do not carry over.
		isBankOpen = false;
		isSidePanel = false;
		isPause = false;
		pauseAction = false;
		isContinue = false;
		isBattleLog = false;
		isOfferWallClosed = false;	
		isTutorialText = false;
		isVIPText = false;
		LoadingScreenText = false;
		iapRef = null;
		
		SysInfoLogger.LogSysInfo();
		
		Logging.DefaultFormatter = new LogTimeStamper();
		StartUpdateFlow();
	}
	
	/// <summary>
	/// Entry of the network chain, also used by Restart; the environment config callback fills ids,
	/// and success moves on to StartDCPUpdate.
	/// </summary>
	private static void StartUpdateFlow()
	{
        LoadingLogger.Info("Env.StartUpdateFlow");
		LoadingScreen.HideImmediately();
		LoadingScreen.ShowBootLoading("LOADING");
		
		netflow.ExecuteOperation(new ZenmetorOnInit()
			{
				OnDCPGetEnvironmentSuccess = (result) => ProcessEnvironmentConfig( result )
				,OnSucceed = () => StartDCPUpdate()
			});
	}
	
	private static void ProcessEnvironmentConfig(DCPGetEnvironment.Result result)
	{
		// The endpoint copied here is the key ZenmetorOnConfig.GetEdgeDistributorUrl looks up.
		ids.cgsCode = result.environmentState.cgsId;
		ids.gameCode = result.environmentState.gameId;
		ids.zenmetorOnEndPoint = result.environmentState.endPoint;
		
		// On the first run gameAnalytics is null, Contains(null) is false and the service starts;
		// after Restart the same instance is still listed, so it is reused instead of hitting
		// StartupService's duplicate exception.
		if(!services.Contains(gameAnalytics))
			gameAnalytics = StartupService<GameAnalytics>();
		
		gameAnalytics.UpdateAnalyticState(result);
		
	}
	
	private static void StartDCPUpdate()
	{
        LoadingLogger.Info("Env.StartDCPUpdate");
		AJavaTools.UI.StopIndeterminateProgress();
        // Loading progress step 1; LoadPlayState, OnStateLoaded and ProcessDLC send steps 2, 3 and
        // 4.
        GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Message(1, "LOADING"));
		netflow.ExecuteOperation(new DCPUpdate()
			{
				OnSucceed = () => StartGameloadFlow()
			});
	}
	
	private static void StartGameloadFlow()
	{
        LoadingLogger.Info("Env.StartGameloadFlow");
		// Guards the block because Restart and SoftRestart come back here while these services are
		// still in the list.
		if(!flags.Has(EnvFlags.GameServicesStarted))
		{
			iaps = StartupService<IAPs>();
			rateMe = StartupService<RateMe>();
			playTime = StartupService<PlayTime>();
			notifications = StartupService<Notifications>();
			playhaven = StartupService<Playhaven>();
			staticData = StartupService<StaticData>();
			player = StartupService<Player>();
			flags.Set(EnvFlags.GameServicesStarted);
		}
		LoadPlayState();
	}
	
	private static void LoadPlayState()
	{
        LoadingLogger.Info("Env.LoadPlayState");
		// Until OnStateLoaded sets PlayStateLoaded again, CheckCurrency and SyncMailLeaderboards
		// treat the state as not loaded.
		flags.Reset(EnvFlags.PlayStateLoaded);
		flags.Reset(EnvFlags.GameStarted);
        GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Message(2, "LOADING"));
		// The game state request is sent only after queued netflow operations have been flushed.
		netflow.FlushOperationsQueue(()=>
			{
		        // The first session starts the state-dependent services; later loads only refresh
		        // the state they already read.
		        if(!flags.Has(EnvFlags.SessionStarted))
		        {
		        	cgs.SendCmd_startSession(new Cmd_startSession.Request.Parameters(), response =>
		        		{
							play.AssignGameState(response.data);
							ids.cgsBuildTag = response.buildTag;
							// Mail starts before the rest, so mailDispatcher exists for
							// SyncMailLeaderboards and StartGamePlay's Poll.
							StartMailService();
							watchdog = StartupService<Watchdog>();
							energy = StartupService<Energy>();
							supplyCollector = StartupService<SupplyCollector>();
							offers = StartupService<Offers>();
							autoRestarter = StartupService<AutoRestarter>();
							leaderboards = StartupService<Leaderboards>();
							contextualTutorial = StartupService<ContextualTutorial>();
		        			playhaven.InitPushNotifications();
		        			// Must follow the leaderboards start above, since OnStateLoaded calls
		        			// leaderboards.UpdateLeaderboards.
		        			OnStateLoaded(response.serverTime, response.activeLeaderboards, response.lastLeaderboardSync);
							// Set last, so every later LoadPlayState takes the Cmd_load branch and
							// no service here is started twice.
							flags.Set(EnvFlags.SessionStarted);
		        		});
		        }
		        else
		        {
			        cgs.SendCmd_load(new Cmd_load.Request.Parameters(), response =>
			        	{
							play.AssignGameState(response.data);
							// On reload the running Energy service is told about the new energy
							// bars through the messenger.
							GameMessenger.Get<MessageEnergyChanged>().Send(response.data.PlayerData.EnergyBars);
							OnStateLoaded(response.serverTime, response.activeLeaderboards, response.lastLeaderboardSync);
			        	});
		        }
			});
	}

	
	private static void OnStateLoaded(DateTime timeFromServer, List<LeaderboardInfo> activeLeaderboards, DateTime lastLeaderboardSync)
	{
		// Leaderboard parameters reach the rules before StartGame, and the player service is
		// initialised only after StartGame has built gameState.
		play.rules.UpdateLeaderboardsParams(activeLeaderboards, lastLeaderboardSync);
		leaderboards.UpdateLeaderboards(activeLeaderboards);
		play.rules.StartGame();
		UpdatePlayerService();
		gameAnalytics.AssignPlaystate(play.rules.gameState);
		serverTime.UpdateServerTime(timeFromServer);
		flags.Set(EnvFlags.PlayStateLoaded);
		// Clearing GameplayRunning marks the loading phase as over; Restart and SoftRestart set it
		// again.
		flags.Reset(EnvFlags.GameplayRunning);
        GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Message(3, "LOADING"));
		PrepareToStartGameplay();
	}
	
	/// <summary>
	/// Calls onComplete directly when state is not loaded or the device is offline; otherwise hands
	/// it to leaderboards.SyncIfNeeded after polling mail.
	/// </summary>
	public static void SyncMailLeaderboards(Action onComplete)
	{
		if(!flags.Has(EnvFlags.PlayStateLoaded))
		{
			onComplete.InvokeEvent();
			return;
		}
		mailDispatcher.Poll();
		if(Online && flags.Has(EnvFlags.PlayStateLoaded))
			leaderboards.SyncIfNeeded(onComplete, true);
		else
			onComplete.InvokeEvent();
	}
	
	private static void PrepareToStartGameplay()
	{
		if(!flags.Has(EnvFlags.SkipDLC))
		{
			ProcessDLC();
		}
		else
		{
			StartGamePlay();
		}
		// SkipDLC is consumed once: it affects only the load that follows the point where it was
		// set.
		flags.Reset(EnvFlags.SkipDLC);
	}
	
	private static void UpdatePlayerService()
	{
        LoadingLogger.Info("Env.UpdatePlayerService");
		// The player is restarted before Init so that state from a previous load is replaced by
		// the new reference data and gameState.
		player.Restart();
		player.Init(play.reference, play.rules.gameState);
	}
	
	private static void StartMailService()
	{
		mailDispatcher = StartupService<MailDispatcher>();
		mailDispatcher.MailReceived += mailDispatcher_MailReceived;
		mailDispatcher.MailReceiveFailed += () => GameMessenger.Get<MessageMailReceiveFailed>().Send();
		mail = flags.Has(EnvFlags.UsesOfflineProxy) ? StartupService<MailOffline>() : StartupService<Mail>();		
		mail.OnUnreadMailCountChanged += OnUnreadMailCountChanged;
	}
	
	private static void StartPartnersServices()
	{
		
	}
	
	/// <summary>
	/// Keeps the Tutorial service matching TutorialData: started while the tutorial is in progress,
	/// shut down and nulled once it is not.
	/// </summary>
	public static void UpdateTutorialService()
	{
		if(play.rules.gameState.TutorialData.InProgress())
		{
			if(tutorial == null)
				tutorial = StartupService<Tutorial>();
		}
		else if(tutorial != null)
		{		ShutdownService(tutorial);
			tutorial = null;
		}
	}
	
	private static void ProcessDLC()
	{
        LoadingLogger.Info("Env.ProcessDLC");
        GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Message(4, "LOADING"));
		// Set by SoftRestart and cleared by Restart, this picks the DLC path that resumes instead
		// of the full start.
		if(flags.Has(EnvFlags.GameAfterSoftRestart))
		{
			dlc.StartGameAfterSoftRestart(
				() => {
					Strings.Locale = Strings.Locale; // reset locale override to let IAP update choose locale again
					StartGamePlay();
				});
		}
		else
		{
			// Startup forces UseAssetBundles on, so false is passed here.
			dlc.StartGame(!props.UseAssetBundles,
				() => {
					Strings.Locale = Strings.Locale; // reset locale override to let IAP update choose locale again
					StartGamePlay();
				});
		}
	}
	
	private static void StartGamePlay()
	{
        LoadingLogger.Info("Env.StartGame");
		playTime.ResetTimeScale();
		flags.Set(EnvFlags.GameStarted);
		// Runs before the checks below, so tutorial reflects the loaded gameState when choosing
		// between continuing the tutorial and loading the menu.
		UpdateTutorialService();
		if(tutorial == null)
		{
			playhaven.SetNextPlayhavenOnGUI(playhaven.GameLaunch);
			mailDispatcher.Poll();
		}
		ScreensManager.PreloadUI();

		if(tutorial != null)
		{
			tutorial.Continue();
		}
		else
		{
			// Exception handling is enabled only on the menu path, not while the tutorial
			// continues.
			netflow.EnableExceptionsHandling();
            LevelLoader.LoadMenu();
		}
		iaps.RestoreLostTransactionsIfAny(null);
        CustomAndroidUtils.isGameLoaded = true;
        ADebug.Log("DDD: Set isGameLoaded to "+CustomAndroidUtils.isGameLoaded);
	}
	
	public static void Restart()
	{
		flags.Reset(EnvFlags.PlayStateLoaded);
		flags.Reset(EnvFlags.GameStarted);
		// GameplayRunning is set while the chain reloads; OnStateLoaded clears it.
		flags.Set(EnvFlags.GameplayRunning);
		flags.Reset(EnvFlags.GameAfterSoftRestart); //start last login screen on restart
		cgs.Restart();
		netflow.Restart();
		if(tutorial != null)
			tutorial.Restart();
		if(iaps != null)
		{
			iaps.EndIAPs();
			iaps.Restart();
		}
		if(gluon != null)
		{
			gluon.Shutdown();
		}
		if(staticData != null)
			staticData.Restart();
		if(mail != null)
			mail.Reset();
		// Returns to the boot level unless it is already loaded, before the update flow starts
		// over.
		if(Application.loadedLevel != (int)Level.BootLevel)
			LevelLoader.LoadBoot();
		UIElement.manager.ClearCache();
		version = string.Empty;
		// A full restart goes back through ProcessEnvironmentConfig and DCPUpdate; services
		// already listed are reused or skipped by their guards.
		StartUpdateFlow();
	}
	
	public static void SoftRestart()
	{
		LoadingScreen.HideImmediately();
		LoadingScreen.ShowBootLoading();
		flags.Reset(EnvFlags.PlayStateLoaded);
		flags.Reset(EnvFlags.GameStarted);
		flags.Set(EnvFlags.GameplayRunning);
		flags.Set(EnvFlags.GameAfterSoftRestart); //don't restart game after DLC download
			
		cgs.Restart();
		netflow.Restart();
		if(tutorial != null)
			tutorial.Restart();
		
		if(iaps != null)
		{
			iaps.EndIAPs();
			iaps.Restart();
		}
	
		if(staticData != null)
			staticData.Restart();
		if(mail != null)
			mail.Reset();
		if(Application.loadedLevel != (int)Level.BootLevel)
			LevelLoader.LoadBoot();
		
		UIElement.manager.ClearCache();
				
		//Wait internet connection
		if(_timeoutSequence != null)
		{
			_timeoutSequence.Terminate();
		}
		if(_connectSequence != null)
		{
			_connectSequence.Terminate();						
		}

		// Shared by both closures: the connection sequence sets it, and the timeout shows the
		// error only if it is still false.
		bool started = false;
		
		// Waits until the connection status is no longer Offline, then resumes at
		// StartGameloadFlow, skipping the environment and DCP steps.
		_connectSequence = new ActionSequence(new ActionTrigger(() => Networking.connectionStatus != Networking.InternetConnectionStatus.Offline),									
										new ActionCall (() => {
											started = true;
											StartGameloadFlow();
										}));		
		
		// The timeout length comes from netflow's NetworkConnection setting; reaching a connection
		// does not cancel this sequence, the started check does.
		_timeoutSequence = new ActionSequence(new ActionDelayRealtimeSec(netflow.GetOperationTimeout(OperationCode.NetworkConnection)),
										new ActionCall(() => {
											if( started == false )
											{
												NetworkErrorDesc errorDesc = new NetworkErrorDesc();
												errorDesc.caption = Strings.GetParticularString("Dialog caption for network error", "NETWORK ERROR", new object[0]);
												errorDesc.message = Strings.GetParticularString("Dialog message for network error", "NETWORK ERROR HAS OCCURRED. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN", new object[0]);
												errorDesc.dialogType = ErrorDialogType.Retry;

												var printoutUI = (new OperationError()).GetPrintoutForUI();
												errorDesc.printoutUI = printoutUI;
												// The retry dialog calls SoftRestart again, which
												// replaces both sequences.
												networkWatchdog.ErrorDispatch(errorDesc, SoftRestart);
											}
										}));
										
		_timeoutSequence.Start();
		_connectSequence.Start();
												
	}
	
	public static System.Action OnUpdate;
	
	public static void Update()
	{
		if(shouldSoftRestart)
		{
			shouldSoftRestart = false;
			SoftRestart();
		}
		if(!flags.Has(EnvFlags.EnvRunning))
			return;
		
		// ToArray iterates a snapshot, so services started or shut down during an Update, such as
		// by UpdateTutorialService, do not change the list being enumerated.
		foreach(var i in services.ToArray())
			i.Update();
		
		OnUpdate.InvokeEvent();
	}
	
	public static void OnApplicationPause(bool pause)
	{
		if(!flags.Has(EnvFlags.EnvRunning))
			return;
		foreach(var i in services.ToArray())
			i.OnApplicationPause(pause);
	}

	public static void CheckCurrency()
	{
		if(flags.Has(EnvFlags.PlayStateLoaded))
			play.CheckPartnerCurrency(); 
	}
	
	public static void OnOverrideChanged()
	{
		play.RefreshAllReferences();
		GameMessenger.Get<MessageOverrideChanged>().Send();
	}
	
	private static void OnUnreadMailCountChanged()
	{
		GameMessenger.Get<MessageUnreadMailCountChanged>().Send();
	}

	private static void mailDispatcher_MailReceived(object sender, MailReceivedEventArgs e)
	{
		GameMessenger.Get<MessageMailReceived>().Send(e.Messages);
	}
	
	public static void DrawUnityGUI()
	{
		if(!flags.Has(EnvFlags.EnvRunning))
			return;
		
		foreach(var i in services.ToArray())
			i.DrawUnityGUI();
	}
	
	/// <summary>
	/// Every running service, in start order; StartupService adds and ShutdownService removes.
	/// </summary>
	static List<Service> services = new List<Service>();
	
	public static T StartupService<T>() where T : Service
	{
        LoadingLogger.Info("Env.StartupService "+typeof(T));
		// OfType also matches derived types, so an offline variant blocks a later start of its
		// base type.
		T service = services.OfType<T>().FirstOrDefault();
		if(service == null)
		{
			service = (T)Activator.CreateInstance(typeof(T));
			services.Add(service);
			service.StartUp();
		}
		else
			throw new Exception("Services cannot be runned twice");
		return service;
	}
	
	public static void ShutdownService(Service service)
	{
		// The service is shut down before leaving the list, so it gets no further Update calls.
		service.ShutDown();
		services.Remove(service);
	}
	
	public static void ShutdownTutorial()
	{
		ShutdownService(tutorial);
		tutorial = null;
	}

	// --- IAP ---
	public static void ShowTStoreConfirmation(IAPRef iapref)
	{
		iapRef = iapref;
		string TStorePrice = GetTStorePrice(iapRef);
		StoreItemRef storeItemRef = play.reference.Get<StoreItemRef>(iapRef.Get_store_item_id());
		// The n0 format adds group separators and drops decimals.
		string goldAmount = storeItemRef.Get_amount().ToString("n0");
		string desc = Strings.GetStringFormat("tstore_confirmation", new object[] { goldAmount, TStorePrice });
		// Choosing yes runs iaps.PurchaseTStore, which can read the iapRef stored above.
		StandardDialog.CreateYesNo(string.Empty, desc, iaps.PurchaseTStore, null);
	}
	
	public static string GetTStorePrice(IAPRef iapRef)
	{
		// Each literal is parsed with the invariant culture so the decimal point parses on any
		// device locale, then compared for exact float equality with the default price.
		if(iapRef.Get_default_price() == float.Parse(".99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "1050 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("1.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "2100 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("2.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "3150 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("3.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "4200 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("4.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "5260 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("5.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "6310 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("6.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "7360 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("7.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "8420 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("8.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "9470 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("9.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "10520 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("14.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "15780 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("19.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "21050 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("29.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "31570 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("49.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "52630 WON";
		}
		if(iapRef.Get_default_price() == float.Parse("99.99", System.Globalization.CultureInfo.InvariantCulture))
		{
			return "105260 WON";
		}
		// Any price not in the table yields the bare unit string.
		return "WON";
	}
	
	/// <summary>
	/// Checks in order: forced update, then no network, then back online after booting offline;
	/// returns true when it showed a dialog, so the caller should stop.
	/// </summary>
	public static bool CheckOnlineRestart()
	{
		if(GlucnUpdate.Instance.Update)
		{
			NetworkErrorDialog.Create(GlucnTextOnline.Instance.UpdateTitle, GlucnTextOnline.Instance.UpdateMessage, ErrorDialogType.Close, () => {
				if(!string.IsNullOrEmpty(GlucnUpdate.Instance.UpdateUrl))
					Application.OpenURL(GlucnUpdate.Instance.UpdateUrl);
				});
			return true;
		}
		if(!Online)
		{
			// During a PVP mission, closing the dialog restores the time scale, ends the pause and
			// sends an exit input.
			if(PrototypeGame.Mission != null && PrototypeGame.Mission.IsPVP)
			{
				NetworkErrorDialog.Create(GlucnTextOnline.Instance.NetworkErrorTitle, GlucnTextOnline.Instance.NetworkErrorMessage, ErrorDialogType.Close, () => {
					playTime.PopTimeScale();
					GameMessenger.Get<MessagePauseFinished>().Send();
					GameMessenger.Get<MessageInput>().Send(MessageInput.Type.Exit, true);
				});
			}
			else
				NetworkErrorDialog.Create(GlucnTextOnline.Instance.NetworkErrorTitle, GlucnTextOnline.Instance.NetworkErrorMessage, ErrorDialogType.Close, null);
			return true;
		}
		if(!Boot.online && Online)
		{
			NetworkErrorDialog.Create(GlucnTextOnline.Instance.SyncErrorTitle, GlucnTextOnline.Instance.SyncErrorMessage, ErrorDialogType.RestartOrClose, GlucnRestart);
			return true;
		}
		return false;
	}

	public static void ShowRestartDialog()
	{
		NetworkErrorDialog.Create(GlucnTextOnline.Instance.SyncErrorTitle, GlucnTextOnline.Instance.SyncErrorMessage, ErrorDialogType.Close, GlucnRestart);
	}

    public static void GlucnRestart()
    {
        // Recorded so a later CheckOnlineRestart stops reporting the online mismatch.
        Boot.online = Online;
		// Clearing flags and the services list lets the Startup calls below create every service
		// anew without StartupService's duplicate exception.
		flags.Clear();
		services.Clear();
		SoftRestart();
		Env.Restart();
		_connectSequence.Terminate(); _timeoutSequence.Terminate(); netflow.Restart();
		if(gluon != null)
		{
			gluon.Shutdown();
		}
		GlucnUpdate.Instance.CheckOnlineFile();
		EnvComponent.Instance.Startup();
		Env.Startup();
    }
}
