using System.Collections.Generic;

namespace DLC
{
	public interface IAssetBundlePacksProvider
	{
		void Collect();
		List<IAssetBundlePack> GetAssetBundlePacks();
	}
}
