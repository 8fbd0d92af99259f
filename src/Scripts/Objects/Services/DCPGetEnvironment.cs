/*
 * Downloads the environment and maintenance configuration files from a caller-supplied base URL
 * through the dynamic content pipeline. It decodes both files from JSON and passes the two states
 * to the success callback. A built-in default Result goes through that same success callback
 * instead if the SkipDCP flag is set, the device is offline, the pipeline fails, or the files
 * cannot be read or decoded. The onStart flag chooses between always running a full update and
 * first checking for updates, starting the update only when the check reports something to fetch.
 * CanAvoidMaintenance is a separate static check, cached on Env, for a marker entry in the
 * temporary cache folder.
 */
using Zenmetor.ABTesting;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.JSON;
using Zenmetor.Network;
using System.Collections.Generic;
using System;
using System.Text;


using System.IO;

using Zenmetor.Compression;
using AJavaTools;

namespace Services
{
	public class DCPGetEnvironment : GameAction
	{
		/// <summary>
		/// These names serve as the last URL segment under baseUrl and as the local file names
		/// under GameInfo.GetFilesPath().
		/// </summary>
		private const string Environment_config = "Environment.config";
		private const string Maintenance_config = "Maintenance.config";
        /// <summary>
        /// Name of the marker entry that CanAvoidMaintenance looks for in the temporary cache path;
        /// nothing in this class downloads it.
        /// </summary>
        private const string Local_config = "Local.config";
		

		#region fields
		private System.Action onVerObsolete;
		private System.Action onVerDeprecated;
		private System.Action onConfigsDownloadFail;
		private System.Action<System.Exception> onDCPFail;
		private System.Action<Result> onDCPSuccess;
		private IOperationStatus progressIndicator;
        private string baseUrl;
        /// <summary>
        /// When true, Start runs a full update. When false, Start checks for updates first and may
        /// skip the download.
        /// </summary>
        private bool onStart;

		public class Result
		{
			/// <summary>
			/// Both states come either from JSON decoding of the downloaded files or from the fixed
			/// defaults. A partly decoded result is discarded, so the two sources are never mixed.
			/// </summary>
			public EnvironmentState environmentState;
			public MaintenanceState maintenanceState;

            public class EnvironmentState
            {
                public string gameId = default(string);
                public string cgsId = default(string);
                public zenmetor.Gluon.Endpoint endPoint;
                /// <summary>
                /// Starts as an empty dictionary, so it is non-null in the default results, which
                /// never set it.
                /// </summary>
                public Dictionary<OperationCode, int> timeouts = new Dictionary<OperationCode, int>();
                public int maxRetryCount = default(int);
                public string kontagentEnabled = default(string);
                public string kontagentId = default(string);
                public string zenmetorAnalyticEnabled = default(string);
                public string zenmetorAnalyticRegion = default(string);
                public string zenmetorAnalyticAccountId = default(string);
                public string zenmetorAnalyticIdentityPoolId = default(string);
                public string zenmetorAnalyticUnauthRoleArn = default(string);
                public string zenmetorAnalyticAuthRoleArn = default(string);
                public string zenmetorAnalyticStreamName = default(string);
                public string zenmetorAnalyticAppName = default(string);
                public string zenmetorAnalyticEnv = default(string);
                public string zenmetorGeolocationURL = default(string);
            }
            public class MaintenanceState
            {
                /// <summary>
                /// OFF is 0, so a default-constructed state, as in the defaults, has maintenance
                /// and throttling off.
                /// </summary>
                public enum Status{OFF = 0, ON = 1}
                public enum Throttle{OFF = 0, ON = 1}
				public Status status = default(Status);
                public string message = default(string);
                public Throttle throttle = default(Throttle);
                public string throttleMessage = default(string);
                /// <summary>
                /// Kept as a string; the defaults set it to "0".
                /// </summary>
                public string pvp_throttle_blocking_percentage = default(string);
            }
		}
		#endregion

		public DCPGetEnvironment(
                string baseUrl,
                bool onStart,
				System.Action<Result> onDCPSuccess,
				System.Action onVerObsolete,
				System.Action onVerDeprecated,
				System.Action onConfigsDownloadFail,
				System.Action<System.Exception> onDCPFail,
	            IOperationStatus progressIndicator)
		{
			this.onVerObsolete = onVerObsolete;
			this.onVerDeprecated = onVerDeprecated;
			this.onConfigsDownloadFail = onConfigsDownloadFail;
			this.onDCPFail = onDCPFail;
			this.onDCPSuccess = onDCPSuccess;
			this.progressIndicator = progressIndicator;
            this.baseUrl = baseUrl;
            this.onStart = onStart;
		}
		
		public override void Start()
		{
			Env.OnUpdate += this.Update;
			
			if (Env.flags.Has(EnvFlags.SkipDCP) || !Env.Online)
			{
                // Default environment used offline or with SkipDCP. It has fixed game and CGS ids,
                // one retry, no endpoint, and maintenance and throttling off, with localized
                // messages ready for display.
                LangUtils.InvokeEvent(this.onDCPSuccess, new Result()
                {
                    environmentState = new Result.EnvironmentState()
                    {
                        gameId = @"com.zenmetor.ck3-and-cn",
                        cgsId = @"main_1_0_1",
                        maxRetryCount = 1,
                    },
                    maintenanceState = new Result.MaintenanceState()
                    {
                        message = Zenmetor.Localization.Strings.GetParticularString("System message","Server Maintenance is being held. Please, try again later"),
                        throttleMessage = Zenmetor.Localization.Strings.GetParticularString("System message","Game servers are overloaded. Please, try again later"),
                        pvp_throttle_blocking_percentage = "0",
                    }
                });
				Finish();
				return;
			}

			// Drops files registered earlier, such as the reference files of DCPGetContent, so
			// only the two environment configs are fetched.
			CustomConfigs.UnregisterAll();

            // Each file has a single source URL, baseUrl plus "/" plus the file name; for example,
            // base B gives B/Environment.config. The file is stored in the game's files path,
            // where Handle_DCPSuccess later reads it.
            CustomConfigs.RegisterDownloadableFile(new string[] { baseUrl + "/" + Environment_config }, System.IO.Path.Combine(GameInfo.GetFilesPath(), Environment_config));
            CustomConfigs.RegisterDownloadableFile(new string[] { baseUrl + "/" + Maintenance_config }, System.IO.Path.Combine(GameInfo.GetFilesPath(), Maintenance_config));

            // No A/B testing resolver is passed, unlike the reference download.
            DynamicContent.Init(Zenmetor.ContractKiller3.EndPointData.GetConfigsUrl(Env.props), null);
            // Assignment replaces any handlers another action left on the static pipeline.
            DynamicContent.OnObsoleteForcedUpdate = this.Handle_ObsoleteForcedUpdate;
            DynamicContent.OnDeprecatedForcedUpdate = this.Handle_DeprecatedForcedUpdate;
            DynamicContent.OnFail = this.Handle_DLCFail;
            DynamicContent.OnSuccess = this.Handle_DCPSuccess;

            // allow progress bar during load of green CGS
            DynamicContent.ProgressMeterSplitting[DynamicContent.UpdateScope.CustomDynamicContent] = DynamicContent.ProgressMeterSplitting[DynamicContent.UpdateScope.AssetBundles];

            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

            // If an update is already in progress, nothing new is started, and the handlers above
            // report its outcome.
            if (DynamicContent.IsUpdateInProgress() == false)
			{
                if (this.onStart == true)
                {
                    DynamicContent.StartContentUpdate(DynamicContent.UpdateOptions.FromScratch);
                }
                else
                {
                    // One-shot subscription: the handler removes itself before acting, so a later
                    // check does not call it again.
                    DynamicContent.onCheckFinished += this.OnDCPCheckForUpdatesFinished;
                    DynamicContent.CheckForUpdates(DynamicContent.CheckOptions.Immediate);
                }
			}
		}

        // added to start only CGS if needed
        private void OnDCPCheckForUpdatesFinished(DynamicContent.ICheckReport obj)
        {
            DynamicContent.onCheckFinished -= this.OnDCPCheckForUpdatesFinished;
            // A full update starts when the binary is obsolete or deprecated, or when new custom
            // dynamic content is reported. Otherwise nothing is downloaded, and Handle_DCPSuccess
            // decodes whatever files are already in the files path, falling back to the defaults
            // if that throws.
            if(obj.isBinaryObsolete == true || obj.isBinaryDeprecated == true || obj.newCustomDynamicContent != null)
            {
                DynamicContent.StartContentUpdate(DynamicContent.UpdateOptions.FromScratch);
            }
            else
            {
                this.Handle_DCPSuccess();
            }
        }

		private void Update()
		{
			if (this.progressIndicator != null && DynamicContent.IsUpdateInProgress())
			{
				// Same percent formatting as the reference download; for example, Progress 0.5
				// shows 50.
				int progress = UnityEngine.Mathf.RoundToInt( DynamicContent.Progress * 100 );
				this.progressIndicator.text = Zenmetor.Localization.Strings.GetParticularStringFormat("Message while game updates content from server", "LID_LOADING_PERCENT", progress);
			}
		}

		protected override void Release()
		{
			base.Release();
			Env.OnUpdate -= this.Update;
		}

    	private void Handle_ObsoleteForcedUpdate(ForcedUpdateResolver resolver)
    	{
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
    		resolver.StopPipeline();
            LangUtils.InvokeEvent(this.onVerObsolete);
			Finish();
    	}
		
    	private void Handle_DeprecatedForcedUpdate(ForcedUpdateResolver resolver)
    	{
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
    		resolver.StopPipeline();
            LangUtils.InvokeEvent(this.onVerDeprecated);
			Finish();
    	}
    	
		/// <summary>
		/// Every failure path ends here and is reported as success, carrying the same defaults as
		/// the offline branch; the error argument is not used.
		/// </summary>
		private void Handle_DLCFail(Exception error) 
		{
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
            LangUtils.InvokeEvent(this.onDCPSuccess, new Result()
            {
                environmentState = new Result.EnvironmentState()
                {
                    gameId = @"com.zenmetor.ck3-and-cn",
                    cgsId = @"main_1_0_1",
                    maxRetryCount = 1,
                },
                maintenanceState = new Result.MaintenanceState()
                {
                    message = Zenmetor.Localization.Strings.GetParticularString("System message","Server Maintenance is being held. Please, try again later"),
                    throttleMessage = Zenmetor.Localization.Strings.GetParticularString("System message","Game servers are overloaded. Please, try again later"),
                    pvp_throttle_blocking_percentage = "0",
                }
            });
			Finish();
		}
    	
    	private void Handle_DCPSuccess()
    	{
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;

            Result result = new Result();
                        
			// Both files must be read and decoded. An exception from either one, including
			// GetString receiving a null read, discards the partial result and delivers the
			// defaults.
			try
			{
                result.environmentState = JSONCodec.Decode<Result.EnvironmentState>(Encoding.UTF8.GetString(StorageManager.ReadFromLocation(System.IO.Path.Combine(GameInfo.GetFilesPath(), Environment_config))));
                result.maintenanceState = JSONCodec.Decode<Result.MaintenanceState>(Encoding.UTF8.GetString(StorageManager.ReadFromLocation(System.IO.Path.Combine(GameInfo.GetFilesPath(), Maintenance_config))));
            }
            catch (System.Exception)
			{
				// Handle_DLCFail has already invoked the callback and finished the action, so
				// returning here keeps both from running a second time.
				Handle_DLCFail(null);
				return;
			}
            
            LangUtils.InvokeEvent(this.onDCPSuccess, result);
			Finish();
        }

        /// <summary>
        /// Returns true when a file or directory named Local.config exists in the temporary cache
        /// path. The answer is stored in the nullable Env.canAvoidMaintenance after the first check
        /// that completes. Creating or removing the entry later has no effect until that field is
        /// cleared.
        /// </summary>
        public static bool CanAvoidMaintenance()
        {
            try
            {
                // cache check because it's performance heavy thing 
                if (Env.canAvoidMaintenance == null)
                {
                    string path = Path.Combine(UnityEngine.Application.temporaryCachePath, Local_config);
                    // Assigned only if both existence checks return; an exception leaves the cache
                    // null, so the next call checks again.
                    Env.canAvoidMaintenance = File.Exists(path) ||
                        Directory.Exists(path);

                    UnityEngine.Debug.Log("DDD: canAvoidMaintenance " + Path.Combine(UnityEngine.Application.temporaryCachePath, Local_config) + " " + Env.canAvoidMaintenance);
                }

                // The field is non-null by this point, either set above or on an earlier call; any
                // exception in the block makes the method return false.
                return (bool)Env.canAvoidMaintenance;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
