using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Zenmetor.AssetBundles
{
	// A pack of asset bundles known by its index file: found in the local cache or the StreamingAssets folder,
	// or downloaded into the cache.
	public class IndexInfo
	{
		public enum Error
		{
			None,
			VersionNotFound,
			BundleNotFound,
			DiskOutOfFreeSpace
		}

		public class Resolver
		{
			private readonly IndexInfo _index;
			public readonly Error error;

			internal Resolver(IndexInfo index, Error error)
			{
				_index = index;
				this.error = error;
			}

			public void Retry()
			{
				_index.LoadFromCacheOrDownload();
			}

			public void Fail()
			{
				_index.IndexDownloadInfo = null;
				if (_index.onFail != null)
					_index.onFail(error);
			}
		}

		public class BundleInfo
		{
			public DownloadManager.DownloadInfo downloadInfo;
		}

		private const string FOLDER = "AssetBundles";

		private readonly string[] _urls;
		private readonly List<BundleInfo> _bundles = new List<BundleInfo>();

		public event Action<bool> onSuccess;
		public event Action<Error> onFail;
		public event Action<Resolver> onDownloadingFailed;

		public string ContentHash { get; private set; }
		public DownloadManager.DownloadInfo IndexDownloadInfo { get; private set; }

		public IEnumerable<BundleInfo> assetBundleInfo
		{
			get { return _bundles; }
		}

		internal IndexInfo(string[] urls)
		{
			_urls = urls;
		}

		public void LoadFromCache()
		{
			string path = FindLocalCopy();
			if (path == null)
			{
				if (onFail != null)
					onFail(Error.VersionNotFound);
				return;
			}
			ContentHash = Hash(File.ReadAllBytes(path));
			if (onSuccess != null)
				onSuccess(false);
		}

		public void LoadFromCacheOrDownload()
		{
			if (FindLocalCopy() != null)
			{
				LoadFromCache();
				return;
			}
			_bundles.Clear();
			IndexDownloadInfo = DownloadManager.Download(_urls[0], OnDownloaded);
			BundleInfo bundle = new BundleInfo();
			bundle.downloadInfo = IndexDownloadInfo;
			_bundles.Add(bundle);
		}

		private void OnDownloaded(DownloadManager.DownloadInfo info)
		{
			IndexDownloadInfo = null;
			if (info.error != null)
			{
				Debug.LogWarning("AssetBundles: cannot download " + info.url + ": " + info.error.Message);
				if (onDownloadingFailed != null)
					onDownloadingFailed(new Resolver(this, Error.VersionNotFound));
				return;
			}
			try
			{
				string path = CachePath();
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, info.data);
			}
			catch (IOException)
			{
				if (onDownloadingFailed != null)
					onDownloadingFailed(new Resolver(this, Error.DiskOutOfFreeSpace));
				return;
			}
			ContentHash = Hash(info.data);
			if (onSuccess != null)
				onSuccess(true);
		}

		private string FileName()
		{
			return Path.GetFileName(_urls[0]);
		}

		private string CachePath()
		{
			return Path.Combine(Path.Combine(Application.temporaryCachePath, FOLDER), FileName());
		}

		private string FindLocalCopy()
		{
			string cached = CachePath();
			if (File.Exists(cached))
				return cached;
			string streaming = Application.streamingAssetsPath + "/" + FOLDER + "/" + FileName();
			return File.Exists(streaming) ? streaming : null;
		}

		private static string Hash(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}
