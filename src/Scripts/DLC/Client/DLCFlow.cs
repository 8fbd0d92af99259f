/*
 * Runs DLC pack preparation as a state machine that moves forward one step per Update call.
 * StartGame or StartGameAfterSoftRestart picks the first state. SetState records it, and
 * StartState runs that state's entry method, which either calls CompleteState at once or waits for
 * a completion callback from the shared DLC.DLC instance. On a later Update, UpdateState sees the
 * completed flag and enters the next state, ending at Idle, where the stored callback fires.
 * Errors from DLC.DLC switch to Error, which has no outgoing transition.
 */
using Foundation.Tasks;
using Services;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.AssetBundles;
using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.DynamicContentPipeline;

namespace Services {
public class DLCFlow : Service
{
    public enum State
    {
        /// <summary>
        /// Error is the zero value, so a new DLCFlow sits in Error and UpdateState does nothing
        /// until a start method is called.
        /// </summary>
        Error = 0,
        Idle,
        Start,
        CollectPacks,
        LoadFromCache,
        CollectPacksForLoading,
        CollectPacksFromInventory,
        CollectPacksFromStore,
        CollectPacksLocalization,
        Load,
        CheckStatusForUnknown
    }

    public class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("DLC.Flow");
        }
    }

    State _state;
    /// <summary>
    /// Set by CompleteState and cleared on every state entry; UpdateState reads it to decide
    /// whether to move on.
    /// </summary>
    bool _stateCompleted;
    /// <summary>
    /// When true, CollectPacks skips the inventory and store states and goes straight to
    /// CollectPacksLocalization, and remote DLC mode is off.
    /// </summary>
    bool _processLocalizationOnly;

    DLC.DLC _dlc;
    Action _onIdleHandler;

    public DLC.DLC dlc { get { return _dlc; } }

    public State mState { get { return _state; } }

    public DLCFlow()
    {
        _dlc = new DLC.DLC ();
        _dlc.OnError += OnError;
    }

    public void StartGame(bool processLocalizationOnly, Action onGameStateSequenceCompleted)
    {
        _onIdleHandler = onGameStateSequenceCompleted;
        _processLocalizationOnly = processLocalizationOnly;
        SetState (State.Start);
    }

    public void StartGameAfterSoftRestart(Action onGameStateSequenceCompleted)
    {
        _onIdleHandler = onGameStateSequenceCompleted;
        // The soft-restart path skips pack collection and loading: CheckStatusForUnknown goes to
        // Idle once DLC.DLC reports back. _processLocalizationOnly keeps whatever value it had
        // before.
        SetState (State.CheckStatusForUnknown);
    }

    public override void Update()
    {
        base.Update();
        UpdateState();
    }

    //
    // state machine
    //

    void UpdateState()
    {
        switch (_state)
        {
            case State.Load:
                UpdateLoading();
                break;
        }

        // Only one transition happens per call, because entering the next state resets
        // _stateCompleted. Even a state that finishes synchronously therefore advances on the
        // following Update. Example: StartGame enters Start, which completes at once; the next
        // Update enters CollectPacks, and the one after enters CollectPacksForLoading.
        if (_stateCompleted)
        {
            switch (_state)
            {
                case State.Start:
                    SetState (State.CollectPacks);
                    break;

                case State.CollectPacks:
                    if (_processLocalizationOnly)
                    {
                        SetState (State.CollectPacksLocalization);
                    }
                    else
                    {
                        SetState (State.CollectPacksForLoading);
                    }
                    break;

                case State.CollectPacksForLoading:
                    SetState (State.CollectPacksFromInventory);
                    break;

                case State.CollectPacksFromInventory:
                    SetState (State.CollectPacksFromStore);
                    break;

                case State.CollectPacksFromStore:
                    SetState (State.CollectPacksLocalization);
                    break;

                case State.CollectPacksLocalization:
                    SetState (State.LoadFromCache);
                    break;

                case State.LoadFromCache:
                    SetState (State.Load);
                    break;

                case State.Load:
                    SetState (State.Idle);
                    break;

                case State.CheckStatusForUnknown:
                    SetState(State.Idle);
                    break;
            }
        }
    }

    void SetState(State state)
    {
        _state = state;
        StartState ();
    }

    void StartState()
    {
        LoadingLogger.Info ("DLCFlow.StartState" + _state);

        // Must be cleared before the entry method runs, because synchronous entry methods set it
        // again through CompleteState.
        _stateCompleted = false;

        switch (_state)
        {
            case State.Idle:
                OnIdle();
                break;

            case State.Start:
                Start();
                break;

            case State.CollectPacks:
                CollectPacks ();
                break;

            case State.CollectPacksForLoading:
                CollectPacksForLoading ();
                break;

            case State.CollectPacksFromInventory:
                CollectPacksFromInventory ();
                break;

            case State.CollectPacksFromStore:
                CollectPacksFromStore ();
                break;

            case State.CollectPacksLocalization:
                CollectPacksLocalization ();
                break;

            case State.LoadFromCache:
                LoadFromCache ();
                break;

            case State.Load:
                Load();
                break;

            case State.CheckStatusForUnknown:
                CheckStatusForUnknown();
                break;
        }
    }

    void CompleteState()
    {
        _stateCompleted = true;
    }

    void Start()
    {
        CompleteState ();
    }

    void CollectPacks()
    {
        GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Message((int)LoadingScreen.Order.CollectingPacks, "LOADING"));

        // Both providers share the same size provider. The online one is chosen only when
        // Env.Online is true and an A/B testing resolution has been received.
        DLC.IAssetBundlePacksSizeProvider packSizeProvider = new DLC.ABTestingPacksSizeProvider();
        DLC.IAssetBundlePacksProvider bundlesProvider = null;

        if (Env.Online && DynamicContent.ABTestingResolution.Data != null)
        {
            bundlesProvider = new DLC.ABTestingPacksProvider(packSizeProvider);
        }
        else {
            bundlesProvider = new DLC.ABTestingPacksProviderOffline(packSizeProvider);
        }

        bool isRemoteDLCMode = !Env.props.Online && !_processLocalizationOnly; // in online we never use cdn directly. in localization test we do not have to
        // Init runs before the collection states, which follow in state order and add pack ids to
        // _dlc.
        _dlc.Init(bundlesProvider, isRemoteDLCMode);

        CompleteState();
    }

    void LoadFromCache()
    {
        _dlc.LoadFromCache(OnLoadFromCacheComplete);
    }

    void CheckStatusForUnknown()
    {
        _dlc.CheckStatusForUnknown(OnCheckStatusComplete);
    }

    //public for godmode packs testing
    public void GlucnCollectPacksForLoading()
    {
        CollectPacksForLoading();
    }

    /// <summary>
    /// This also completes the current state. Calling it through the public wrapper outside
    /// CollectPacksForLoading therefore advances whatever state is active on the next Update.
    /// </summary>
    public void CollectPacksForLoading()
    {
        _dlc.AddPacksToLoad();
        CompleteState();
    }

    void CollectPacksFromInventory()
    {
        // Each equipped weapon id is looked up in the reference data. Weapons whose pack_id is
        // null or empty add no pack.
        var ids = Env.play.rules.gameState.Inventory.GetEquippedWeaponIds(); // weapons must be here

        foreach (string weaponID in ids)
        {
            string pack_id = Env.play.reference.Get<PlayerWeaponRef>(weaponID).pack_id;
            if (pack_id != null && pack_id.Length > 0)
            {
                _dlc.AddPackToLoad(pack_id);
            }
        }

        CompleteState();
    }

    void CollectPacksFromStore()
    {
        // Every StoreItemRef in the reference data adds its pack id unless that id is null or
        // empty.
        List<StoreItemRef> storeItems = Env.play.reference.GetAll<StoreItemRef>();
        foreach (StoreItemRef storeItemRef in storeItems)
        {
            string id = storeItemRef.Get_pack_id();
            if (id != null && id.Length > 0)
            {
                _dlc.AddPackToLoad(id);
            }
        }
        CompleteState();
    }

    void CollectPacksLocalization()
    {
        // Has no work of its own; it only joins the two collection paths before LoadFromCache.
        CompleteState();
    }

    void Load()
    {
        // Completion arrives through OnLoadComplete; until then UpdateLoading sends pack progress
        // each frame while DLC.DLC names a pack.
        _dlc.Load(OnLoadComplete);
    }

    void UpdateLoading()
    {
        string packIDOnLoad = _dlc.packIDOnLoad;
        if (!string.IsNullOrEmpty(packIDOnLoad))
        {
            GameMessenger.Get<LoadingProgressMessage>().Send(new ProgressData_Pack((int)LoadingScreen.Order.Bundles, _dlc.GetLoadingProgress(), packIDOnLoad));
        }
    }

    void OnError(IndexInfo.Error error)
    {
        // During Load, the loading screen is replaced with a retry dialog. In every state the flow
        // then enters Error and stays there. Retry re-enters Start with the same
        // _processLocalizationOnly and the still-pending idle callback, so the whole sequence runs
        // again.
        switch (_state)
        {
            case State.Load:
                OnLoadingError();
                break;
        }
        
        SetState(State.Error);      
    }

    void OnLoadingError()
    {
        LoadingScreen.HideImmediately();
        StandardDialog.CreateWithButton("DLC status", "Error during bundles loading", () =>
        {
            SetState(State.Start);
            LoadingScreen.ShowBootLoading();
        }, "RETRY");
    }

    void OnCheckStatusComplete()
    {
        CompleteState();
    }

    void OnLoadFromCacheComplete()
    {
        CompleteState();
    }

    void OnLoadComplete()
    {
        CompleteState();
    }

    //
    // general help methods
    //

    void OnIdle()
    {
        // Clearing the handler makes it one-shot: a later Idle entry without a new start call
        // invokes nothing.
        if (_onIdleHandler != null)
        {
            _onIdleHandler();
            _onIdleHandler = null;
        }
    }
}
}
