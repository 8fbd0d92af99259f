/*
 * Store screen listing category plates plus one equipment plate that opens EquipmentStoreScreen.
 * Awake collects the child CategoryPlate components and the equipment category record. OnActivate
 * activates every plate, sets up the equipment plate, replays the title animations and subscribes
 * to override-change messages; OnDeactivate drops them by unsubscribing from all. Each override
 * change refreshes every plate badge and the equipment badge.
 */
using UnityEngine;
using NGUIControlsLibrary;
using Zenmetor.UIAnimation;
using Zenmetor.ContractKiller3.Model;
using System.Linq;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	public class StoreCategoriesScreen : BaseScreen, 
		IPurchaisingScreen, 
		Message.ISubscriber,  
		MessageOverrideChanged.ISubscriber
	{
		public UILabel[] TitleLabels;

		public CategoryPlateVisual EquipmentPlate;
		public GameObject Background;

		CategoryPlate[] _plates;
		CategoryRef _equipmentCategory;

		/// <summary>
		/// Gets the top panel title.
		/// </summary>
		/// <value>The top panel title.</value>
		public override string TopPanelTitle { get { return Strings.LID_STORE_CATEGORIES_SCREEN_TITLE; } }

		/// <summary>
		/// Gets the bottom board category.
		/// </summary>
		/// <value>The bottom board category.</value>
		public override BottomBoard.Category BottomBoardCategory { get { return BottomBoard.Category.Store; } }

		/// <summary>
		/// Cached between visits, so Awake runs once and OnActivate has to refresh whatever can
		/// change.
		/// </summary>
		public override bool IsCached()
		{
			return true;
		}

		/// <summary>
		/// Called when screen activated.
		/// </summary>
		protected override void OnActivate()
		{
			foreach (var plate in _plates)
			{
				plate.OnActivate();
			}

			InitEquipmentPlate();

			foreach (var title in TitleLabels)
			{
				title.ForEachUIAnimation(a => a.ForcePlay());
			}
			// Subscribes on each activation and is paired with OnDeactivate, so override updates
			// arrive only while the screen is active.
			GameMessenger.Get<MessageOverrideChanged>().Subscribe(this);
			Env.playhaven.StoreLaunch();

			// Turning the background off and on again runs its components' disable and enable
			// handlers.
			Background.SetActive(false);
			Background.SetActive(true);
		}

		/// <summary>
		/// Called when screen deactivated.
		/// </summary>
		protected override void OnDeactivate()
		{
			GameMessenger.UnsubscribeFromAll(this);
		}

		/// <summary>
		/// Gets the plate for category.
		/// </summary>
		/// <returns>The plate for category.</returns>
		/// <param name="categoryId">Category identifier.</param>
		public CategoryPlate GetPlateForCategory(string categoryId)
		{
			// Linear search that returns the first plate with a matching id, or null when none
			// matches.
			foreach (CategoryPlate plate in _plates)
			{
				if (plate.CategoryId == categoryId)
				{
					return plate;
				}
			}
			return null;
		}

		public void OnOverrideChanged()
		{
			foreach (CategoryPlate plate in _plates)
			{
				plate.RefreshBadge();
			}
			RefreshEquipmentBadge();
		}

        void InitEquipmentPlate()
        {
            EquipmentPlate.Init(ScreensManager.Instance.SwitchTo<EquipmentStoreScreen>, _equipmentCategory.lid);
            RefreshEquipmentBadge();
            EquipmentPlate.PlayAppearAnimation();
        }

        void RefreshEquipmentBadge()
        {
            string[] categoryIds = new string[]
            {
                Config.KNIVES_CATEGORY_ID,
                Config.GRENADES_CATEGORY_ID,
                Config.ROCKETS_CATEGORY_ID,
                Config.MEDKITS_CATEGORY_ID,
                Config.ARMOR_CATEGORY_ID
            };

            // Each equipment subcategory contributes its badged store item, if it has one, and the
            // lowest sale order wins. OrderBy keeps array order on ties. Example: a knives item at
            // order 3 and an armor item at order 1 show the armor badge.
            StoreItemRef item = categoryIds
                .Select(c => Env.play.GetStoreItemWithCategoryBadgeInCategory(Env.play.reference.Get<CategoryRef>(c)))
                .Where(i => i != null)
                .OrderBy(i => i.Get_sale_order()).FirstOrDefault();

            if (item != null)
            {
                EquipmentPlate.RefreshBadge(item.Get_lid_category_badge_text(), item.Get_category_badge_color(), item.Get_category_badge_text_color());
            }
            else
            {
                // When no subcategory has a badged item, the badge is cleared.
                EquipmentPlate.RefreshBadge(null, null, null);
            }
        }

		void Awake()
		{
			_plates = GetComponentsInChildren<CategoryPlate>();
			_equipmentCategory = Env.play.reference.Get<CategoryRef>(Config.EQUIPMENT_CATEGORY_ID);
		}
	}
}
