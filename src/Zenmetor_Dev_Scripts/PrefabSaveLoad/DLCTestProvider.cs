/*
 * In-memory pack provider for testing: Collect does nothing, each GetAssetBundlePacks call builds
 * new pack objects, and GetSize returns -1 for unknown ids.
 */
using System.Collections.Generic;

namespace DLC
{
	public class DLCTestProvider : IAssetBundlePacksProvider, IAssetBundlePacksSizeProvider
	{
		private List<AssetBundlePackData> _packs = new List<AssetBundlePackData>();

		public void AddPackData(string id, string url, int size)
		{
			_packs.Add(new AssetBundlePackData(id, url, size));
		}

		public void Collect() 
		{
			
		}

		public List<IAssetBundlePack> GetAssetBundlePacks()
		{
			return _packs.ConvertAll(data => new AssetBundlePack(data) as IAssetBundlePack);
		}

		public int GetSize(string packId)
		{
			var packData = _packs.Find(p => p.id == packId);
			if (packData == null)
			{
				return -1;
			}
			
			return packData.size;
		}
	}
}
