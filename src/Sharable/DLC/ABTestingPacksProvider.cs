/*
 * Builds the pack list from A/B-testing data. Every key ending in "_bundle_url" supplies one pack
 * url. The "__platform__" placeholder is replaced with the platform directory and "__base_url__"
 * with the value under the "__base_url__" key. The pack id is the url's file name without its
 * extension, and the size comes from the size provider. Collect must run before
 * GetAssetBundlePacks.
 */
using Zenmetor.DynamicContentPipeline;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using ContractKiller3 = Zenmetor.ContractKiller3;

namespace DLC
{
    public class ABTestingPacksProvider : IAssetBundlePacksProvider
    {
        public class Logger : LoggerSingleton<ABTestingPacksProvider.Logger>
        {
            public Logger() 
            {
                SetLoggerName("DLC.ABTestingPacksProvider");
            }
        }

        private const string BUNDLE_URL_POSTFIX = "_bundle_url";
        private const string PLATFORM = "__platform__";
        private const string BASE_URL = "__base_url__";

        private IAssetBundlePacksSizeProvider _sizeProvider;

        private List<AssetBundlePackData> _packsData = new List<AssetBundlePackData>();

        public ABTestingPacksProvider(IAssetBundlePacksSizeProvider sizeProvider)
        {
            _sizeProvider = sizeProvider;
        }

        public void Collect()
        {
            // The provider works on its own copy of the resolution data.
            var abTesting = new Dictionary<string, string>(DynamicContent.ABTestingResolution.Data);
            ProcessBundlePacks(abTesting);
        }

        public List<IAssetBundlePack> GetAssetBundlePacks()
        {
            // Each call creates new AssetBundlePack objects, so two calls return separate pack
            // instances for the same data.
            return _packsData.ConvertAll<IAssetBundlePack>(data => new AssetBundlePack(data));
        }

        /// <summary>
        /// If there is no "__base_url__" key, that placeholder stays in the url unchanged.
        /// </summary>
        private void ProcessBundlePacks(Dictionary<string, string> abTesting)
        {
            var baseUrl = abTesting.ContainsKey(BASE_URL) ? abTesting[BASE_URL] : null;
            foreach (var keyValuePair in abTesting)
            {
                var key = keyValuePair.Key;
                if (key.EndsWith(BUNDLE_URL_POSTFIX))
                {
                    var packUrl = keyValuePair.Value;
                    ProcessBundlePack(packUrl, baseUrl);
                }
            }
        }

        /// <summary>
        /// The platform is replaced first, so a base url containing "__platform__" keeps that text.
        /// For example, "__base_url__/__platform__/weapons_pack.version" with base "B" and platform
        /// directory "P" becomes "B/P/weapons_pack.version", and the id becomes "weapons_pack".
        /// </summary>
        private void ProcessBundlePack(string packUrl, string baseUrl)
        {
            packUrl = ApplyPlatform(packUrl);
            if (baseUrl != null)
            {
                packUrl = ApplyBaseDir(packUrl, baseUrl);
            }
            var packName = Path.GetFileNameWithoutExtension(packUrl);
            var size = _sizeProvider.GetSize(packName);
            var packData = new AssetBundlePackData(packName, packUrl, size);
            // Collect only adds to this list and never clears it, so a second Collect adds the
            // same packs again.
            _packsData.Add(packData);
        }

        private static string ApplyPlatform(string url)
        {
            return url.Replace(PLATFORM, ContentLayout.platformDirectory);
        }

        private static string ApplyBaseDir(string url, string baseUrl)
        {
            return url.Replace(BASE_URL, baseUrl);
        }
    }
}
