/*
 * Shows a store item's small icon under this object's transform. While the icon's asset bundle
 * pack is not ready, it shows a loading indicator instead, placed over a weapon-type icon when the
 * item is a weapon. Init with a store item builds the view through RefreshIcon, while Init with a
 * path instantiates that prefab directly and switches the component off. RefreshIcon turns Update
 * on only when the real icon could not be shown. Update then checks the pack every half second and
 * rebuilds once the pack is up to date or has failed.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class StoreItemIcon : MonoBehaviour
	{
		Model.StoreItemRef _storeItem;
	 	DoRarely _checkCompleteDoRarely = new DoRarely();

	 	public void Init(Model.StoreItemRef storeItem)
		{
			_storeItem = storeItem;
			RefreshIcon();
		}

		public void Init(string path)
		{
			_storeItem = null;
			transform.DestroyChilds();
			var image = Utils.LoadAndInstantiate(path);
			image.PlaceUnder(transform);
			enabled = false;
		}

		void RefreshIcon()
		{
			// Starting disabled with no children makes every refresh rebuild from scratch; only
			// the not-loaded branches below switch Update back on.
			enabled = false;
			transform.DestroyChilds();
			if (ScreensManager.IsPreloadingUI)
			{
				return;
			}

			bool isLoaded = true;
			var packId = _storeItem.icon_pack_id;
			if (Env.props.UseAssetBundles && !string.IsNullOrEmpty(packId))
			{
				var status = Env.dlc.dlc.GetPackStatus(packId);
				if (status != DLC.AssetBundlePack.Status.UpToDate)
				{
					enabled = true;
					// A pack that is already Loading is left alone; any other non-ready status
					// queues the pack and starts a load.
					if (status != DLC.AssetBundlePack.Status.Loading)
					{
						Env.dlc.dlc.AddPackToLoad(packId);
						Env.dlc.dlc.Load(null);
					}
					isLoaded = false;
				}
			}

			if (isLoaded)
			{
				var icon = Utils.LoadAndInstantiate(_storeItem.icon_small_path);
				// A null prefab falls back to the placeholder below and re-enables Update.
				if (icon == null)
				{
					isLoaded = false;
					enabled = true;
				}
				else
				{
					icon.PlaceUnderAndApplyLayer(transform);
				}
			}

			if (!isLoaded)
			{
				var item = Env.play.reference.Get<Model.EntityRef>(_storeItem.item_id);
				if (item is Model.PlayerWeaponRef)
				{
					GameObject weaponTypeIcon = Utils.LoadAndInstantiate(Env.play.GetWeaponTypeIconPath((item as Model.PlayerWeaponRef).type));
					weaponTypeIcon.PlaceUnderAndApplyLayer(transform);
				}
				GameObject loadingIndicator = Utils.LoadAndInstantiate("GUI/Common/Prefabs/LoadingIndicator");
				loadingIndicator.PlaceUnderAndApplyLayer(transform);
				loadingIndicator.transform.SetLocalScale(0.4f);
			}
		}

		void Update()
		{
			const float CHECK_COMPLETE_INTERVAL_SECONDS = 0.5f;
			if (_checkCompleteDoRarely.DoEvery(CHECK_COMPLETE_INTERVAL_SECONDS) == false || _storeItem == null)
			{
				return;
			}

			var packId = _storeItem.icon_pack_id;
			if (Env.props.UseAssetBundles && !string.IsNullOrEmpty(packId))
			{
				// Failed also triggers a refresh, and RefreshIcon then queues the pack again, so a
				// failed pack is retried every half second while this icon is enabled.
				if (Env.dlc.dlc.GetPackStatus(packId) == DLC.AssetBundlePack.Status.UpToDate ||
				    Env.dlc.dlc.GetPackStatus(packId) == DLC.AssetBundlePack.Status.Failed)
				{
					RefreshIcon();
				}
			}
		}
	}
}
