/*
 * Tracks one downloadable asset-bundle pack through its IndexInfo and reports the results through
 * the OnSuccess and OnFail events. There are two flows. LoadFromCache subscribes the cache
 * handlers, sets the status to UpToDate, Outdated or NotPresent, and raises OnSuccess whether or
 * not the cache held the pack. Load then raises OnSuccess at once if the pack is UpToDate, fails
 * at once when offline, and otherwise downloads through the download handlers. Each flow removes
 * its own handlers when it finishes, so later IndexInfo events no longer reach this pack. Reset
 * detaches everything and drops the data.
 */
using Zenmetor.AssetBundles;
using System;
using System.Linq;

using ContractKiller3 = Zenmetor.ContractKiller3;

namespace DLC
{
    public class AssetBundlePack : IAssetBundlePack
    {
        public class Logger : LoggerSingleton<AssetBundlePack.Logger>
        {
            public Logger() 
            {
                SetLoggerName("DLC.AssetBundlePack");
            }
        }

        public enum Status
        {
            // initial
            Unknown,
            // before loading from cache:
            NotPresent,
            // loaded from cache, should be updated:
            Outdated,
            // loaded from cache, doesn't need to be updated:
            UpToDate,
            // in progress:
            Loading,
            // failed to load:
            Failed
        }

        private IAssetBundlePackData _data;
        private IndexInfo _indexInfo;
        private Status _status;
        /// <summary>
        /// Set when a download starts and sent with the BUNDLES_END analytics event.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// A null value means no online hash was supplied. In that case a successful cache load
        /// counts as up to date.
        /// </summary>
        private string _onlineHash;

        public string id
        {
            get { return _data.id; }
        }

        public Status status
        {
            get { return _status; }
        }

        public IAssetBundlePackData data
        {
            get { return _data; }
        }

        public float loadingProgress
        {
            get { return GetLoadingProgress(); }
        }

        public event Action OnSuccess;
        public event Action<IndexInfo.Error> OnFail;

        /// <summary>
        /// The pack starts as NotPresent and gets its index right away, so data and its url must be
        /// set.
        /// </summary>
        public AssetBundlePack(IAssetBundlePackData data)
        {
            _data = data;
            _status = Status.NotPresent;
            CreateIndexInfo();
        }

        /// <summary>
        /// The status stays Loading until one of the cache handlers replaces it.
        /// </summary>
        public void LoadFromCache(string onlineHash)
        {
            _status = Status.Loading;
            _onlineHash = onlineHash;
            LoadFromCache();
        }

        /// <summary>
        /// Only UpToDate skips the download. NotPresent, Outdated, Unknown, Failed and Loading all
        /// go on to the connection check.
        /// </summary>
        public void Load()
        {
            if (_status != Status.UpToDate)
            {
                if (Zenmetor.Platform.Networking.connectionStatus == Zenmetor.Platform.Networking.InternetConnectionStatus.Offline
				    || Zenmetor.Platform.Networking.connectionStatus == Zenmetor.Platform.Networking.InternetConnectionStatus.Unknown)
                {
                    // Fail runs before the status changes, so an OnFail handler still sees the
                    // previous status.
                    Fail(IndexInfo.Error.VersionNotFound);
                    _status = AssetBundlePack.Status.Unknown;
                    return;
                }
            } else {
                Success();
                return;
            }
            // The start time is taken before BUNDLES_START, so the BUNDLES_END duration covers the
            // whole download.
            _startTime = DateTime.UtcNow;
            Env.gameAnalytics.BUNDLES_START(_data.url);
            _status = Status.Loading;
            Download();
        }

        /// <summary>
        /// First the download handlers are detached, then the cache handlers, then the index, the
        /// listeners and the data are cleared. After this, any member that reads _indexInfo or
        /// _data hits null.
        /// </summary>
        public void Reset()
        {
            OnDownloadingFinished();
            _indexInfo.onFail -= OnLoadFromCacheFailed;
            _indexInfo.onSuccess -= OnLoadFromCacheSucceeded;
            ResetIndexInfo();
            OnSuccess = null;
            OnFail = null;
            _data = null;
        }

        /// <summary>
        /// For example, an online hash "abc" with a ContentHash of "abc" gives UpToDate, a
        /// different ContentHash gives Outdated, and a null online hash gives UpToDate.
        /// </summary>
        private void OnLoadFromCacheSucceeded(bool wasUpdated)
        {
            // onlineHash is present when we ask for the hash first
            // client-based incremental update doesn't tells the hash
            _status = (_onlineHash == null || _onlineHash == _indexInfo.ContentHash)
                    ? Status.UpToDate : Status.Outdated;

            OnLoadFromCacheFinished();
        }

        /// <summary>
        /// A cache miss is not reported through OnFail. Callers see OnSuccess and have to read
        /// status, which is NotPresent here.
        /// </summary>
        private void OnLoadFromCacheFailed(IndexInfo.Error error)
        {
            _status = Status.NotPresent;
            OnLoadFromCacheFinished();
        }

        private void OnLoadFromCacheFinished()
        {
            _indexInfo.onFail -= OnLoadFromCacheFailed;
            _indexInfo.onSuccess -= OnLoadFromCacheSucceeded;
            Success();
        }

        /// <summary>
        /// A finished download always ends as UpToDate, whatever wasUpdated says.
        /// </summary>
        private void OnLoadSucceeded(bool wasUpdated)
        {
            _status = Status.UpToDate;
            OnDownloadingFinished();
            Success();
            Env.gameAnalytics.BUNDLES_END(this._startTime, _indexInfo);
        }

        private void OnFailed(IndexInfo.Error error)
        {
            _status = Status.Unknown;
            OnDownloadingFinished();
            Fail(error);
            Env.gameAnalytics.BUNDLES_END(this._startTime, _indexInfo);
        }

        /// <summary>
        /// VersionNotFound, BundleNotFound and DiskOutOfFreeSpace all end the download: they
        /// detach, reject the resolver, notify OnFail and log analytics. None asks the resolver to
        /// retry. Any other error value does nothing, so the resolver is neither retried nor failed
        /// here.
        /// </summary>
        private void OnDownloadingFailed(IndexInfo.Resolver res)
        {
            switch (res.error)
            {
                case IndexInfo.Error.VersionNotFound:
                    OnDownloadingFinished();
                    res.Fail();
                    Fail(res.error);
                    // In this branch the status changes after Fail. In the branch below it changes
                    // before Fail, so OnFail handlers see a different status in each case.
                    _status = Status.Unknown;
                    Env.gameAnalytics.BUNDLES_END(this._startTime, _indexInfo);
                    break;
                case IndexInfo.Error.BundleNotFound:
                case IndexInfo.Error.DiskOutOfFreeSpace:
                    OnDownloadingFinished();
                    res.Fail();
                    _status = Status.Unknown;
                    Fail(res.error);
                    Env.gameAnalytics.BUNDLES_END(this._startTime, _indexInfo);
                    break;
                case IndexInfo.Error.None:
                    res.Retry();
                    break;
            }
        }

        private void OnDownloadingFinished()
        {
            _indexInfo.onSuccess -= OnLoadSucceeded;
            _indexInfo.onFail -= OnFailed;
            _indexInfo.onDownloadingFailed -= OnDownloadingFailed;
        }

        private void CreateIndexInfo()
        {
            // The index is looked up by this single url, so packs with the same url may share one
            // IndexInfo.
            _indexInfo = AssetBundles.GetOrCreateIndex(new string[] {_data.url});
        }

        private void ResetIndexInfo()
        {
            _indexInfo = null;
        }

        private void Success()
        {
            if (OnSuccess != null)
            {
                OnSuccess();
            }
        }

        private void Fail(IndexInfo.Error error)
        {
            if (OnFail != null)
            {
                OnFail(error);
            }
        }

        private void LoadFromCache()
        {
            // The handlers are subscribed before the call, so results that IndexInfo raises during
            // the call are still caught.
            _indexInfo.onFail += OnLoadFromCacheFailed;
            _indexInfo.onSuccess += OnLoadFromCacheSucceeded;
            _indexInfo.LoadFromCache();
        }

        private void Download()
        {
            // As with the cache flow, the handlers go on before LoadFromCacheOrDownload so an
            // immediate completion is not missed.
            _indexInfo.onSuccess += OnLoadSucceeded;
            _indexInfo.onFail += OnFailed;
            _indexInfo.onDownloadingFailed += OnDownloadingFailed;
            _indexInfo.LoadFromCacheOrDownload();
        }

        /// <summary>
        /// The result is the average receiving progress of all bundles. Two bundles at 0.5 and 1.0
        /// give 0.75. With no download info, or with zero bundles, the result is 0.
        /// </summary>
        private float GetLoadingProgress()
        {
            var progress = 0f;
            var indexInfo = _indexInfo.IndexDownloadInfo;
            if (indexInfo != null)
            {
                var bundlesCount = 0;
                foreach (var bundleInfo in _indexInfo.assetBundleInfo)
                {
                    progress += bundleInfo.downloadInfo.ReceivingProgress;
                    ++bundlesCount;
                }
                if (bundlesCount > 0)
                {
                    progress /= bundlesCount;
                }
            }

            return progress;
        }
    }
}
