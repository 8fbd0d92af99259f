using System;
using UnityEngine;
using DLC;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// Watches the asset bundle packs a screen needs, starts loading them and calls back when their state changes.
	public class DLCDownloadManager : MonoBehaviour
	{
		private string[] _packIds = new string[0];
		private Action _onStateChanged;
		private AssetBundlePack.Status _status = AssetBundlePack.Status.UpToDate;

		public static AssetBundlePack.Status GetPacksStatus(string[] packIds)
		{
			AssetBundlePack.Status result = AssetBundlePack.Status.UpToDate;
			if (!Env.props.UseAssetBundles || packIds == null)
			{
				return result;
			}
			foreach (string packId in packIds)
			{
				if (string.IsNullOrEmpty(packId))
				{
					continue;
				}
				AssetBundlePack.Status status = Env.dlc.dlc.GetPackStatus(packId);
				if (status == AssetBundlePack.Status.Loading)
				{
					return status;
				}
				if (result == AssetBundlePack.Status.UpToDate)
				{
					result = status;
				}
			}
			return result;
		}

		public static AssetBundlePack.Status GetItemPackStatus(EntityRef itemRef)
		{
			IPackRef packRef = itemRef as IPackRef;
			return GetPacksStatus(packRef == null ? null : new string[] { packRef.pack_id });
		}

		public void Init(Action onStateChanged, params string[] packIds)
		{
			_onStateChanged = onStateChanged;
			_packIds = packIds ?? new string[0];
			_status = GetStatus();
			if (_status != AssetBundlePack.Status.UpToDate && _status != AssetBundlePack.Status.Loading)
			{
				foreach (string packId in _packIds)
				{
					if (!string.IsNullOrEmpty(packId))
					{
						Env.dlc.dlc.AddPackToLoad(packId);
					}
				}
				Env.dlc.dlc.Load(null);
				_status = GetStatus();
			}
		}

		public AssetBundlePack.Status GetStatus()
		{
			return GetPacksStatus(_packIds);
		}

		private void Update()
		{
			if (_onStateChanged == null)
			{
				return;
			}
			AssetBundlePack.Status status = GetStatus();
			if (status != _status)
			{
				_status = status;
				_onStateChanged();
			}
		}
	}
}
