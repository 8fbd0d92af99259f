/*
 * Test harness that registers two packs with an in-memory provider, initializes a DLC without
 * forcing cache loads, and shows a status label. In Idle status it draws one button per pack,
 * labelled with that pack's status. An up-to-date pack opens the scene mapped to it. A missing or
 * outdated pack is queued and downloaded, returning to Idle when the download completes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DLC
{
	public class DLCTestStart : MonoBehaviour 
	{
		enum StatusValue
		{
			Unknown,
			Checking,
			Loading,
			Idle
		}

		private struct PackResource
		{
			public string _path;
			public string _packId;
		}

		private string _statusStr = "sdsd";
	    private DLC _dlc;
		private StatusValue _status;
	    /// <summary>
	    /// Maps pack ids to scene paths; only the file name without extension is used to load the
	    /// level.
	    /// </summary>
	    private List<PackResource> PackResources = new List<PackResource>()
	    {
	        new PackResource() {_packId = "SF", _path = "Assets/DLC/Test/Scenes/dlc_test_scene_01.unity"},
	        new PackResource() {_packId = "SH", _path = "Assets/DLC/Test/Scenes/dlc_test_scene_02.unity"}
	    };

		void Start () 
		{
			Status = StatusValue.Unknown;
			
			DLCTestProvider provider = new DLCTestProvider();
			provider.AddPackData("SF", "http://bundle-host.example/asset_bundles/level_sf.version", 12939836);
	        provider.AddPackData("SH", "http://bundle-host.example/asset_bundles/level_sh.version", 10662824);

	        _dlc = new DLC();
	        _dlc.Init(provider, false);
			
			Check();
		}
		
		void OnGUI()
		{
			GUILayout.Label(_statusStr);

			if (Status == StatusValue.Idle)
			{
				ShowPacks();
			}
		}

		private void OnCheckComplete()
		{
			Load();
		}
		
		private void OnLoadComplete()
		{
			Idle();
		}
		
		private void Check()
		{
			Status = StatusValue.Checking;
		}
		
		private void Load()
		{
			Status = StatusValue.Loading;
	        _dlc.Load(OnLoadComplete);
		}
		
		private void Idle()
		{
			Status = StatusValue.Idle;
		}
		
		private void ShowPacks()
		{
			ShowPack("SF");
	        ShowPack("SH");
		}
		
		private void ShowPack(string packId)
		{
			var packStatus = _dlc.GetPackStatus(packId);
			var btnLabel = string.Format("{0} ({1})", packId, packStatus);

			if (GUILayout.Button(btnLabel))
			{
				PackAction(packId, packStatus);
			}
		}
		
		private void PackAction(string packId, AssetBundlePack.Status packStatus)
		{
		    // Loading and Unknown statuses do nothing when clicked.
		    switch (packStatus)
		    {
	            case AssetBundlePack.Status.UpToDate:
	            {
	                // A path ending in "dlc_test_scene_01.unity" yields the level name
	                // "dlc_test_scene_01".
	                var path = PackResources.Find(r => r._packId == packId)._path;
	                var levelName = Path.GetFileNameWithoutExtension(path);
	                Application.LoadLevel(levelName);
	            }
	                break;
	            case AssetBundlePack.Status.NotPresent:
	            case AssetBundlePack.Status.Outdated:
	            {
	                _dlc.AddPackToLoad(packId);
	                _dlc.Load(OnLoadComplete);
	            }
	                break;
		    }
		}

		private StatusValue Status
		{
			get { return _status; }
			// Setting the status also rebuilds the label text that OnGUI draws.
			set
			{
				_status = value;
				_statusStr = string.Format("Status = {0}", value);
			}
		}
	}
}
