using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A place on the store categories screen for one category: it puts the category tile
	// (Config.CATEGORY_PLATE_PATH) under itself, keeps its badge and opens the category's StoreScreen.
	public class CategoryPlate : MonoBehaviour
	{
		public string CategoryId;

		CategoryPlateVisual _visual;

		public void OnActivate()
		{
			if (_visual == null)
			{
				GameObject go = Utils.LoadAndInstantiate(Config.CATEGORY_PLATE_PATH);
				Utils.PlaceUnderAndApplyLayer(go, transform);
				_visual = go.GetComponent<CategoryPlateVisual>();
			}
			_visual.Init(OpenCategory, Env.play.reference.Get<CategoryRef>(CategoryId).lid);
			RefreshBadge();
			_visual.PlayAppearAnimation();
		}

		public void RefreshBadge()
		{
			if (_visual == null)
			{
				return;
			}
			StoreItemRef item = Env.play.GetStoreItemWithCategoryBadgeInCategory(Env.play.reference.Get<CategoryRef>(CategoryId));
			if (item != null)
			{
				_visual.RefreshBadge(item.Get_lid_category_badge_text(), item.Get_category_badge_color(), item.Get_category_badge_text_color());
			}
			else
			{
				_visual.RefreshBadge(null, null, null);
			}
		}

		void OpenCategory()
		{
			ScreensManager.Instance.SwitchTo<StoreScreen>(s => (s as StoreScreen).Init(CategoryId, false));
		}
	}
}
