using System;
using System.Collections.Generic;
using System.IO;
using Zenmetor.AssetBundles;

namespace Zenmetor.DynamicContentPipeline
{
	// The content update: resolves the A/B test variant (when a resolver is given), then fetches the files
	// registered in CustomConfigs into their local paths and reports success or failure.
	public static class DynamicContent
	{
		public enum UpdateScope
		{
			AssetBundles,
			CustomDynamicContent
		}

		public enum UpdateOptions
		{
			FromScratch
		}

		public enum CheckOptions
		{
			Immediate
		}

		public interface ICheckReport
		{
			bool isBinaryObsolete { get; }
			bool isBinaryDeprecated { get; }
			List<CustomConfigs.File> newCustomDynamicContent { get; }
		}

		public class Resolution
		{
			public string VariantId;
			public Dictionary<string, string> Data;
		}

		private class CheckReport : ICheckReport
		{
			public bool isBinaryObsolete { get { return false; } }
			public bool isBinaryDeprecated { get { return false; } }
			public List<CustomConfigs.File> newCustomDynamicContent { get; set; }
		}

		public static Action<ForcedUpdateResolver> OnObsoleteForcedUpdate;
		public static Action<ForcedUpdateResolver> OnDeprecatedForcedUpdate;
		public static Action<Exception> OnFail;
		public static Action OnSuccess;
		public static event Action<ICheckReport> onCheckFinished;

		public static readonly Dictionary<UpdateScope, float> ProgressMeterSplitting = new Dictionary<UpdateScope, float>
		{
			{ UpdateScope.AssetBundles, 0.5f },
			{ UpdateScope.CustomDynamicContent, 0.5f },
		};

		public static Resolution ABTestingResolution = new Resolution { VariantId = "Unresolved" };

		public static float Progress { get; private set; }

		private static string _baseUrl;
		private static GluonABTestingResolver _resolver;
		private static bool _inProgress;
		private static int _run;
		private static int _left;
		private static int _total;

		public static void Init(string baseUrl, GluonABTestingResolver resolver)
		{
			_baseUrl = baseUrl;
			_resolver = resolver;
		}

		public static bool IsUpdateInProgress()
		{
			return _inProgress;
		}

		public static void StartContentUpdate(UpdateOptions options)
		{
			int run = ++_run;
			_inProgress = true;
			Progress = 0f;
			if (_resolver == null)
			{
				FetchFiles(run);
				return;
			}
			_resolver.Resolve(resolution =>
			{
				if (run != _run)
					return;
				ABTestingResolution = resolution;
				FetchFiles(run);
			}, e => Fail(run, null, e));
		}

		public static void CheckForUpdates(CheckOptions options)
		{
			CheckReport report = new CheckReport();
			List<CustomConfigs.File> missing = CustomConfigs.files.FindAll(f => !File.Exists(f.localPath));
			report.newCustomDynamicContent = missing.Count > 0 ? missing : null;
			if (onCheckFinished != null)
				onCheckFinished(report);
		}

		internal static void Stop()
		{
			_run++;
			_inProgress = false;
		}

		private static void FetchFiles(int run)
		{
			List<CustomConfigs.File> files = new List<CustomConfigs.File>(CustomConfigs.files);
			_total = _left = files.Count;
			if (files.Count == 0)
			{
				Succeed(run);
				return;
			}
			foreach (CustomConfigs.File file in files)
				Fetch(run, file, 0);
		}

		private static void Fetch(int run, CustomConfigs.File file, int mirror)
		{
			string url = UrlOf(file, mirror);
			if (url == null)
			{
				Fail(run, file, new KeyNotFoundException("No url for " + (file.abTestingKey ?? file.localPath)));
				return;
			}
			DownloadManager.Download(url, info =>
			{
				if (run != _run)
					return;
				if (info.error != null)
				{
					if (file.urls != null && mirror + 1 < file.urls.Length)
						Fetch(run, file, mirror + 1);
					else
						Fail(run, file, info.error);
					return;
				}
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(file.localPath));
					File.WriteAllBytes(file.localPath, info.data);
				}
				catch (Exception e)
				{
					Fail(run, file, e);
					return;
				}
				_left--;
				Progress = _total == 0 ? 1f : 1f - (float)_left / _total;
				if (_left == 0)
					Succeed(run);
			});
		}

		private static string UrlOf(CustomConfigs.File file, int mirror)
		{
			if (file.urls != null)
				return mirror < file.urls.Length ? file.urls[mirror] : null;
			string url;
			if (ABTestingResolution.Data == null || !ABTestingResolution.Data.TryGetValue(file.abTestingKey, out url))
				return null;
			return url.Contains("://") || string.IsNullOrEmpty(_baseUrl) ? url : _baseUrl + "/" + url;
		}

		private static void Succeed(int run)
		{
			if (run != _run)
				return;
			_inProgress = false;
			Progress = 1f;
			if (OnSuccess != null)
				OnSuccess();
		}

		private static void Fail(int run, CustomConfigs.File file, Exception e)
		{
			if (run != _run)
				return;
			_run++;
			_inProgress = false;
			if (file != null && CustomConfigs.OnDownloadingFailed != null)
				CustomConfigs.OnDownloadingFailed(new CustomConfigs.Resolver(file, e));
			else if (OnFail != null)
				OnFail(e);
		}
	}
}
