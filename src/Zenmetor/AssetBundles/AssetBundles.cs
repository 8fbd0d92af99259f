using System.Collections.Generic;

namespace Zenmetor.AssetBundles
{
	// One index per set of urls: a pack's index knows whether the pack is cached and fetches it when asked.
	public static class AssetBundles
	{
		private static readonly Dictionary<string, IndexInfo> _indices = new Dictionary<string, IndexInfo>();

		public static IndexInfo GetOrCreateIndex(string[] urls)
		{
			string key = string.Join("|", urls);
			IndexInfo index;
			if (!_indices.TryGetValue(key, out index))
			{
				index = new IndexInfo(urls);
				_indices[key] = index;
			}
			return index;
		}
	}
}
