/*
 * Checks whether a pack ships inside the app. It takes the last segment of the pack's url and
 * looks for that file under StreamingAssets/AssetBundles. For example, a url of
 * "x/weapons_pack.version" is checked at "AssetBundles/weapons_pack.version".
 */
using System.IO;
using UnityEngine;

namespace DLC
{
    public static class AssetBundlePackStreamingAssetsChecker
    {
        public static bool AssetPackPresentInStreamingAssets(IAssetBundlePackData data)
        {
            var packName = Path.GetFileName(data.url);
            var filePathInStreamingAssets = Application.streamingAssetsPath + "/AssetBundles/" + packName;
            return File.Exists(filePathInStreamingAssets);
        }
    }
}
