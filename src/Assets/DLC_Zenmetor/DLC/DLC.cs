using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.AssetBundles;
using UnityEngine;

namespace DLC
{
	public class DLC
	{
        public class Logger : LoggerSingleton<Logger>
        {
            public Logger() { SetLoggerName("DLC.DLC"); }
        }

        private const int DOWNLOADING_THREAD_COUNT = 1;
        private const string PACKS_KEY = "already_downloaded_packs";
        private const char PACKS_SEPARATOR = ';';

        private SuperPack _superPack = SuperPack.Empty;
        
        private List<IAssetBundlePack> _packs;
        private List<IAssetBundlePack> _packsToLoad;
        public List<string> _downloaded;

        private bool _forceLoadAllFromCache;
        private Action _operationCompleteHandler;
        private int _operationsLeft;
        private Action _onCompleteAction;

        public DLC()
        {
            DownloadManager.ThreadCount = DOWNLOADING_THREAD_COUNT;
        }

        public event Action<IndexInfo.Error> OnError;
		
		public void Init(IAssetBundlePacksProvider packsProvider, bool forceLoadAllFromCache)
		{
			// Reinitialize
			Reset();
			
			// Packs initialization
            packsProvider.Collect();

			_packs = packsProvider.GetAssetBundlePacks();
			foreach (IAssetBundlePack pack in _packs)
			{
				pack.OnSuccess += OnBundlePackOperationSucceeded;
                pack.OnFail += OnBundlePackOperationFailed;
			}

            _packsToLoad = new List<IAssetBundlePack>();
		    packIDOnLoad = string.Empty;
			_forceLoadAllFromCache = forceLoadAllFromCache;
			
			_downloaded = GetAlreadyDownloadedPacks();
		}

        public void SetSuperPackData(byte[] super_pack_data)
        {
            using(System.IO.MemoryStream stream = new System.IO.MemoryStream(super_pack_data))
            {
                _superPack = SuperPack.CreateFromXML(stream);
            }
        }
		
		public void LoadFromCache(Action onCompleteAction)
		{
			_onCompleteAction = delegate() 
			{
				if (onCompleteAction != null)
				{
					onCompleteAction();
				}
			};

            if (_packsToLoad.Count == 0)
            {
                OnLoadFromCacheCompleted();
                _onCompleteAction();
            }
            else
            {
                SetOperationCompleteHandler(OnLoadFromCacheCompleted, _packsToLoad.Count);
                foreach (IAssetBundlePack pack in _packsToLoad)
                {
                    pack.LoadFromCache(_superPack.GetHashById(pack.id));
                }
            }
        }

        public void CheckStatusForUnknown(Action onCompleteAction)
        {
            for (int i = 0; i < _packs.Count; ++i)
            {
                IAssetBundlePack pack = _packs[i];
                if (pack.status == AssetBundlePack.Status.Unknown)
                {
                    _packs[i] = new AssetBundlePack(pack.data);
                }
            }

            if (onCompleteAction != null)
            {
                onCompleteAction();
            }
        }

		public void Load(Action onCompleteAction)
		{
			_onCompleteAction = delegate() 
			{
				if (onCompleteAction != null)
				{
					onCompleteAction();
				}
			};

			if (_packsToLoad.Count == 0 || _forceLoadAllFromCache)
			{
				OnLoadCompleted();
				_onCompleteAction();
			}
			else
			{
                SetOperationCompleteHandler(OnLoadCompleted, _packsToLoad.Count);
                LoadNextPack();
			}
		}

	    private void LoadNextPack()
	    {
	        if (_packsToLoad.Count > 0)
	        {
                var next_pack = _packsToLoad.Last();
	            _packsToLoad.Remove(next_pack);
	            next_pack.Load();
                packIDOnLoad = next_pack.id;

                next_pack.OnSuccess += delegate() 
                {
                    if (!_downloaded.Contains(next_pack.id))
                    {
                        _downloaded.Add(next_pack.id);
                        SaveAlreadyDownloadedPack();
                    }
                    
                    LoadNextPack();

                };
	        }
	    }

		public AssetBundlePack.Status GetPackStatus(string packId)
		{
			IAssetBundlePack pack = _packs.Find(p => p.id == packId);
			return pack != null ? pack.status : AssetBundlePack.Status.UpToDate;
		}

        public void AddPacksToLoad()
        {
            List<IAssetBundlePack> packs = GetPacksToLoad();
            foreach (IAssetBundlePack pack in packs)
            {
                AddPackToLoad(pack.id);
            }
        }
		
		public void AddPackToLoad(string packId)
		{
			IAssetBundlePack pack = _packs.Find(p => p.id == packId);
			if (pack != null && !_packsToLoad.Contains(pack))
			{
				_packsToLoad.Add(pack);
			}
		}
		
		public float GetLoadingProgress()
		{
			float loadingProgress = 0.0f;
			int loadingPackCount = 0;

			foreach (var pack in _packs)
			{
                if (pack.status == AssetBundlePack.Status.Loading)
				{
					loadingProgress += GetLoadingProgress(pack.id);
					++loadingPackCount;
				}
			}

			if (loadingPackCount != 0)
			{
				loadingProgress /= loadingPackCount;
			}
			
			return Mathf.Clamp(loadingProgress, 0.0f, 1.0f);
		}
		
		public float GetLoadingProgress(string packId)
		{
			IAssetBundlePack pack = _packs.Find(p => p.id == packId);
			float loadingProgress = pack.loadingProgress;
			
			if (float.IsNaN(loadingProgress))
			{
				loadingProgress = 0.0f;
			}
			
			return Mathf.Clamp(loadingProgress, 0.0f, 1.0f);
		}

	    public string packIDOnLoad { get; private set; }

        private void OnLoadFromCacheCompleted()
        {
            RefreshPacksToLoad();
        }
		
		private void OnLoadCompleted()
		{
		}
		
		private void OnBundlePackOperationSucceeded()
		{
			OnBundlePackOperationCompleted();
		}

        private void OnBundlePackOperationFailed(IndexInfo.Error error)
        {
            _packsToLoad.Clear();
		    packIDOnLoad = string.Empty;
            if (OnError != null)
            {
                OnError(error);
            }
        }

		private void OnBundlePackOperationCompleted()
		{
			_operationsLeft--;
			if (_operationsLeft <= 0)
			{
				_operationCompleteHandler();
				
				if (_onCompleteAction != null)
				{
					_onCompleteAction();
				}
			}
		}
		
		private void Reset()
		{		
			if (_packs != null)
			{
				foreach(IAssetBundlePack pack in _packs)
				{
					pack.Reset();
				}
				
				_packs.Clear();
				_packs = null;
			}
		}

        private List<IAssetBundlePack> GetPacksToLoad()
        {
            if (_forceLoadAllFromCache)
            {
                return _packs;
            }
            
            var result = new List<IAssetBundlePack>();
            foreach (var pack in _packs)
            {
                if (_downloaded.Contains(pack.id))
                {
                    result.Add(pack);
                }
            }

            return result;
        }
		
		private List<String> GetAlreadyDownloadedPacks()
		{
			List<string> downloadedPacks = new List<string>();
			if (PlayerPrefs.HasKey(PACKS_KEY))
			{
				downloadedPacks = PlayerPrefs.GetString(PACKS_KEY, string.Empty).Split(PACKS_SEPARATOR).ToList();
			}
			
			return downloadedPacks;
		}
		
		private void SaveAlreadyDownloadedPack()
		{
			string str = string.Empty;
            foreach (var path in _downloaded)
			{
                if (!string.IsNullOrEmpty(path))
                {
                    str += path + PACKS_SEPARATOR;
                }
			}
			
			PlayerPrefs.SetString(PACKS_KEY, str);
		}

        private void RefreshPacksToLoad()
        {
            _packsToLoad.RemoveAll(p => p.status == AssetBundlePack.Status.UpToDate);
        }
		
		private void SetOperationCompleteHandler(Action handler, int operationCount)
		{
			_operationCompleteHandler = handler;
			_operationsLeft = operationCount;
		}
	}
}
