/*
 * Fetches the game's reference and reference-override configuration through the dynamic content
 * pipeline. It hands them, together with the A/B testing resolution, to the success callback.
 * Start takes one of two routes. If the SkipDCP flag is set or the device is offline, it returns
 * the embedded copies at once. Otherwise it registers the downloadable files, wires the pipeline's
 * static callbacks to this action's handlers and starts an update. Pipeline failures, download
 * failures and unreadable downloaded files all fall back to the embedded copies, labelled
 * "Offline", and still report through onDCPSuccess. Each handler that ends a download restores the
 * screen sleep timeout that Start disabled, then calls Finish.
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
namespace Services
{
	#region Contract Killer: reference.xml

	internal class DCPGetContent : GameAction
	{
		/// <summary>
		/// These keys name the downloadable files registered with CustomConfigs and the cached
		/// files under the temporary cache path. REF_NAME and REF_OVERRIDE_NAME are also keys in
		/// the offline ABTestingResolve map.
		/// </summary>
		private const string REF_NAME = "reference";
		private const string REF_OVERRIDE_NAME = "reference_override";
		private const string SUPER_PACK_NAME = "super_pack";

		#region fields
		private System.Action onVerObsolete;
		private System.Action onVerDeprecated;
		private System.Action onConfigsDownloadFail;
		private System.Action<System.Exception> onDCPFail;		
		private System.Action<Result> onDCPSuccess;
		private IOperationStatus progressIndicator;

		/// <summary>
		/// Payload passed to onDCPSuccess. reference and reference_override are raw bytes, already
		/// LZ4-decoded when they came from the download. ABTestingResolve is a copy of the
		/// pipeline's resolution data, or a fixed map in the offline case.
		/// </summary>
		public class Result
		{
			public string ABTestingVariantId;
			public Dictionary<string, string> ABTestingResolve;
			public byte[] reference;
			public byte[] reference_override;
		}
		#endregion
		
		public DCPGetContent(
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
		}
		
		public override void Start()
		{
			// Subscribed before either branch so the progress text can refresh every frame;
			// Release removes the subscription.
			Env.OnUpdate += this.Update;
			
			// No pipeline work on this route: the embedded references are read and delivered
			// straight away as the "Offline" variant.
			if (Env.flags.Has(EnvFlags.SkipDCP) || !Env.Online)
			{
				var result = new Result();
				result.reference = Zenmetor.ContractKiller3.ReferenceReader.Read();
				result.reference_override = Zenmetor.ContractKiller3.ReferenceReader.ReadOverride();
				result.ABTestingVariantId = "Offline";
				result.ABTestingResolve = new Dictionary<string, string>()
				{
						{"VariantId", "Offline"},
						{"referenceId", "Offline"},
						{REF_NAME, "reference.xml(embeded)"},
						{REF_OVERRIDE_NAME, "reference_override.xml(embeded)"},
				};
				
				LangUtils.InvokeEvent(this.onDCPSuccess, result);
				Finish();
				return;
			}

			// Clears files registered earlier, such as the environment configs that
			// DCPGetEnvironment registers, so only this action's files are downloaded.
			CustomConfigs.UnregisterAll();

			CustomConfigs.RegisterABTestedDownloadableFile(REF_NAME, RefFilename);
			CustomConfigs.RegisterABTestedDownloadableFile(REF_OVERRIDE_NAME, RefOverrideFilename);

			// A download failure reported by CustomConfigs takes the same fallback as a pipeline
			// failure; the resolver argument is ignored.
			CustomConfigs.OnDownloadingFailed = (CustomConfigs.Resolver resolver) => Handle_DLCFail(null);

			if(Env.props.UseAssetBundles)
			{
				RegisterSuperPackForDownloading();
			}

            // LOCALE is set before the resolver and the pipeline are created, so it is in place
            // when A/B resolution runs.
            Zenmetor.ABTesting.ABTesting.parameters.Set("LOCALE", Zenmetor.Localization.Strings.Locale);
			var abTestingResolver = new GluonABTestingResolver(Env.ids.cgsCode, Env.netflow.GetOperationTimeout(OperationCode.ZenmetorOnABTesting));
            DynamicContent.Init(Zenmetor.ContractKiller3.EndPointData.GetConfigsUrl(Env.props), abTestingResolver);
    		// Plain assignment replaces any handlers a previous action left on the static
    		// pipeline.
    		DynamicContent.OnObsoleteForcedUpdate = this.Handle_ObsoleteForcedUpdate;
			DynamicContent.OnDeprecatedForcedUpdate = this.Handle_DeprecatedForcedUpdate;
    		DynamicContent.OnFail = this.Handle_DLCFail;
    		DynamicContent.OnSuccess = this.Handle_DCPSuccess;


            // Keeps the screen awake during the download; each handler that ends the download
            // restores SystemSetting.
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

    		// If an update is already running, no new one is started, and the handlers assigned
    		// above receive its outcome.
    		if (!DynamicContent.IsUpdateInProgress())
    		{
    			DynamicContent.StartContentUpdate(DynamicContent.UpdateOptions.FromScratch);
    		}
		}

		private void Update()
		{
			if (this.progressIndicator != null && DynamicContent.IsUpdateInProgress())
			{
				// Progress is scaled to a whole percent and put into the localized loading
				// message; for example 0.426 becomes 43.
				int progress = UnityEngine.Mathf.RoundToInt(DynamicContent.Progress * 100);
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
		/// Fallback for every failure. The error is ignored, and the same offline Result that Start
		/// builds is delivered through onDCPSuccess, so the caller still receives reference data.
		/// </summary>
		private void Handle_DLCFail(Exception error) 
		{
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
			var result = new Result();
			result.reference = Zenmetor.ContractKiller3.ReferenceReader.Read();
			result.reference_override = Zenmetor.ContractKiller3.ReferenceReader.ReadOverride();
			result.ABTestingVariantId = "Offline";
			result.ABTestingResolve = new Dictionary<string, string>()
				{
						{"VariantId", "Offline"},
						{"referenceId", "Offline"},
						{REF_NAME, "reference.xml(embeded)"},
						{REF_OVERRIDE_NAME, "reference_override.xml(embeded)"},
				};
				
			LangUtils.InvokeEvent(this.onDCPSuccess, result);
			Finish();
			return;
		}
    	
    	private void Handle_DCPSuccess()
    	{
            Zenmetor.ContractKiller3.LoadingLogger.Info("DCPGetContent --> Handle_DCPSuccess");
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;

            byte[] reference, reference_override;
			// An exception while reading or decoding either file abandons the downloaded data and
			// switches to the embedded fallback.
			try
			{
				reference = GetConfigData(RefFilename);
				reference_override = GetConfigData(RefOverrideFilename);
			}
			catch (System.Exception)
			{
				Handle_DLCFail(null);
				return;
			}

			// The super pack is read only when Start registered it, under the same UseAssetBundles
			// condition.
			if(Env.props.UseAssetBundles)
			{
				ReadDownloadedSuperPack();
			}

            // Only a downloaded reference is cached; reference_override is not saved, and a null
            // reference skips the save.
            if (null != reference)
			{
				UnityEngine.Debug.LogError(@"From Unity log save reference to cache folder");
				Zenmetor.ContractKiller3.EnvComponent.Instance.SaveReference(System.Text.Encoding.UTF8.GetString(reference));
			}

			var result = new Result()
    		{
				reference = reference,
				reference_override = reference_override,
				ABTestingVariantId = DynamicContent.ABTestingResolution.VariantId,
    		};
    		
            // Copies the resolution data into a new dictionary owned by the Result.
            result.ABTestingResolve = new Dictionary<string, string>(DynamicContent.ABTestingResolution.Data);
            // Requires the resolution to contain a reference_s3 entry, since the Dictionary
            // indexer throws KeyNotFoundException otherwise. This line runs outside the try block.
            Env.version = result.ABTestingResolve["reference_s3"];

            // Analytics event sending is switched on or off from the A/B resolution before callers
            // see the result.
            NetworkAnalytics.Event.SetEnabled(NetworkAnalytics.Utils.GetStateFromABTesting(result.ABTestingResolve));
            

            LangUtils.InvokeEvent(this.onDCPSuccess, result);
			Finish();
            Zenmetor.ContractKiller3.LoadingLogger.Info("DCPGetContent --> Handle_DCPSuccess - complete");
        }

		private void RegisterSuperPackForDownloading()
		{
			CustomConfigs.RegisterABTestedDownloadableFile(SUPER_PACK_NAME, SuperPackFilename);
		}

		/// <summary>
		/// Failure to read the super pack is silent: the exception is swallowed and
		/// SetSuperPackData is not called, while the reference result still goes ahead.
		/// </summary>
		private void ReadDownloadedSuperPack()
		{
			byte[] data = null;
			try
			{
				data = GetConfigData(SuperPackFilename);
			}
			catch (System.Exception)
			{
				return;
			}
			Env.dlc.dlc.SetSuperPackData(data);
		}

		private static string RefFilename
		{
			get
			{
				return GetLocalFilename(REF_NAME);
			}
		}

		private static string RefOverrideFilename
		{
			get
			{
				return GetLocalFilename(REF_OVERRIDE_NAME);
			}
		}

		private static string SuperPackFilename
		{
			get
			{
				return GetLocalFilename(SUPER_PACK_NAME);
			}
		}

		/// <summary>
		/// Places each file directly in Unity's temporary cache folder; for example, a cache path
		/// of /cache with REF_NAME gives /cache/reference.
		/// </summary>
		private static string GetLocalFilename(string filename)
		{
			return System.IO.Path.Combine(UnityEngine.Application.temporaryCachePath, filename);
		}
#region content reading

        /// <summary>
        /// Reads a cached file and LZ4-decodes it when LZ4Header.StartsWithZV recognises its
        /// header. Other data is returned unchanged, and a null read is returned as null.
        /// </summary>
        private static byte[] GetConfigData(string filename)
		{
			var result = Zenmetor.JSON.StorageManager.ReadFromLocation(filename);
			if(result != null && Zenmetor.Compression.LZ4Header.StartsWithZV(result))
			{
				result = LZ4Decoder.Decode(new System.IO.MemoryStream(result));
			}
			return result;
		}
#endregion
	}
	#endregion
}
