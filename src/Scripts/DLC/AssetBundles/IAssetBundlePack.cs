using System;
using Zenmetor.AssetBundles;

namespace DLC
{
	public interface IAssetBundlePack
	{
		string id { get; }
		AssetBundlePack.Status status { get; }
		IAssetBundlePackData data { get; }
		float loadingProgress { get; }

		event Action OnSuccess;
		event Action<IndexInfo.Error> OnFail;

		void LoadFromCache(string onlineHash);
		void Load();
		void Reset();
	}
}
