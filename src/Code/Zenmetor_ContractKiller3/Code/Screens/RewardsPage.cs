/*
 * Fills a scroll view's grid with plates for the rewards of one PVP event. Init must run before
 * the component is enabled, because OnEnable reads _rewards, _scrollView and _uiGrid. Each time it
 * is enabled, every reward with a score of 0 or less gets a plate: a weapon plate when the reward
 * has exactly one store item whose item is a weapon, and otherwise a generic plate that lists all
 * of the reward's store item ids.
 */
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class RewardsPage : MonoBehaviour
	{
		private const string WEAPON_PLATE_RESOURCE_PATH = "GUI/Menu/Prefabs/PVPEventWeaponRewardPlate";
		private const string REWARDS_PLATE_RESOURCE_PATH = "GUI/Menu/Prefabs/PVPEventRewardsPlate";

		private List<PVPEventRewardRef> _rewards;
		private UIScrollView _scrollView;
		private UIGrid _uiGrid;

		/// <summary>
		/// Start runs after the first OnEnable, so the grid and scroll position are reset once more
		/// after the first set of plates exists.
		/// </summary>
		private void Start()
		{
			_uiGrid.Reposition();
			_scrollView.ResetPosition();
		}

		private void OnEnable()
		{
			foreach (PVPEventRewardRef reward in _rewards)
			{
				// Rewards with a positive score get no plate here.
				if (reward.score <= 0)
				{
					PlayerWeaponRef weapon = null;
					StoreItemRef storeItem = null;

					// A single store item is resolved to its entity; if that entity is not a
					// PlayerWeaponRef, weapon stays null and the generic plate is used. Empty or
					// multi-item lists go straight to the generic plate.
					if (reward.store_item_ids.Count == 1)
					{
						storeItem = Env.play.reference.Get<StoreItemRef>(reward.store_item_ids[0]);

						EntityRef item = Env.play.reference.Get<EntityRef>(storeItem.Get_item_id());
						weapon = item as PlayerWeaponRef;
					}

					if (weapon != null)
					{
						CreateWeaponPlate(weapon, storeItem, reward.place_from, reward.place_to);
					}
					else
					{
						CreateRewardsPlate(reward);
					}

					// The grid is repositioned after each added plate, not once at the end.
					_uiGrid.Reposition();
				}
			}

			_scrollView.ResetPosition();
		}

		/// <summary>
		/// Loads the reward list for the event id and keeps the scroll view and grid that the
		/// plates are placed into.
		/// </summary>
		public void Init(string id, UIScrollView scrollView, UIGrid uiGrid)
		{
			_rewards = Env.play.rules.GetRewardsForEvent(id);

			_scrollView = scrollView;
			_uiGrid = uiGrid;
		}

		private void CreateWeaponPlate(PlayerWeaponRef weapon, StoreItemRef storeItem, long placeFrom, long placeTo)
		{
			GameObject plateObject = Utils.LoadAndInstantiate(WEAPON_PLATE_RESOURCE_PATH);
            Utils.PlaceUnderAndApplyLayer(plateObject, _uiGrid.transform); 
			PVPEventWeaponRewardPlate plate = plateObject.GetComponent<PVPEventWeaponRewardPlate>();

			plate.Init(weapon, storeItem, placeFrom, placeTo, _scrollView);
		}

		private void CreateRewardsPlate(PVPEventRewardRef reward)
		{
			GameObject plateObject = Utils.LoadAndInstantiate(REWARDS_PLATE_RESOURCE_PATH);
            Utils.PlaceUnderAndApplyLayer(plateObject, _uiGrid.transform);
			PVPEventRewardsPlate plate = plateObject.GetComponent<PVPEventRewardsPlate>();

			plate.Init(reward.store_item_ids, reward.place_from, reward.place_to, _scrollView);
		}
	}
}
