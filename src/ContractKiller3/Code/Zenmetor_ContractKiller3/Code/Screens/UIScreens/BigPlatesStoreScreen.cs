/*
 * Shows a store screen with one plate per store item of the selected category, laid out by a grid.
 * Selecting a tab records the category id and starts CategoryChange, which stops the current
 * animations, rebuilds the plates through ShowCategory, and then grows them out from the grid
 * origin, clearing _isChanging when done. OnActivate slides the tab buttons into place, selects
 * the first tab on the first visit and starts a change unless one is already running; OnDeactivate
 * removes the plates. The title comes from the equipment category loaded in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using NGUIControlsLibrary;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class BigPlatesStoreScreen : BaseScreen, IPurchaisingScreen
    {
        public TabControl CategoriesControl = null;
        public UIGrid ItemsCenterer = null;
        public LabelLocalization CategoryDescription = null;

        private CategoryRef _category = null;
        /// <summary>
        /// Holds the plate animations of the current transition, so they can be waited on or
        /// stopped together.
        /// </summary>
        private UIAnimationList _animations = new UIAnimationList(16);
        private List<BigItemPlate> _plates = new List<BigItemPlate>(4);
        private string _selectedCategoryId = null;
        /// <summary>
        /// True while CategoryChange runs, so OnActivate does not start a second one; OnDeactivate
        /// resets it so the next activation starts a fresh change.
        /// </summary>
        private bool _isChanging = false;

        public override string TopPanelTitle
        {
            get { return _category.lid; }
        }

        public override bool HasBottomBoard
        {
            get { return false; }
        }

        public override BottomBoard.Category BottomBoardCategory
        {
            get { return BottomBoard.Category.None; }
        }

        public override bool IsCached()
        {
            return true;
        }

        protected override void OnActivate()
        {
            for (int n = 0; n < CategoriesControl.Items.Count; ++n)
            {
                GameObject o = CategoriesControl.Items[n].gameObject;
                Vector3 vec = Vector3.zero;
                vec.x = o.transform.localPosition.x;

                // Tab button n rises 400 units into its place with y 0, starting at 0.1 + 0.1n;
                // for example, the third button (n = 2) starts at 0.3.
                o.AddMissingComponent<UIAnimationMoveAbsolute>().Setup(vec - new Vector3(0, 400, 0), vec, n * 0.1f + 0.1f, 0.3f, EasingType.CircularOut).SetSkipFrame(5).ForcePlay();
            }

            // Only on the first visit; later visits keep the stored category id and rebuild it
            // through the coroutine below.
            if (_selectedCategoryId == null)
                CategoriesControl.SelectItem(CategoriesControl.Items[0], true);

            if (!_isChanging)
                StartCoroutine(CategoryChange());

            Env.playhaven.StoreLaunch();
        }

        protected override void OnDeactivate()
        {
            _isChanging = false;

            RemovePlates();
        }

        public void Select(TabButton button)
        {
            EquipmentCategoryPlate plate = button.GetComponent<EquipmentCategoryPlate>();

            _selectedCategoryId = plate.CategoryRefId;
            StartCoroutine(CategoryChange());
        }

        IEnumerator CategoryChange()
        {
            _isChanging = true;

            _animations.StopAndClear();

            foreach (Transform plate in ItemsCenterer.transform)
            {
                if (!plate.gameObject.activeSelf)
                    continue;
            }

            _animations.ForcePlay();

            // Waits a frame at a time until the list reports no animation playing.
            while (_animations.IsPlaying())
                yield return new WaitForEndOfFrame();

            ShowCategory(_selectedCategoryId);
            // Waits one frame after the rebuild before each plate's localPosition is read as its
            // move target.
            yield return new WaitForEndOfFrame();

            _animations.Clear();

            foreach (Transform plate in ItemsCenterer.transform)
            {
                // Each plate moves from the grid origin to its place over 0.3 and grows from 0.001
                // to full scale over 0.1.
                _animations.Add(plate.gameObject.AddMissingComponent<UIAnimationMoveAbsolute>().Setup(new Vector2(0, 0), plate.localPosition, 0, 0.3f, EasingType.CircularOut));
                _animations.Add(plate.gameObject.AddMissingComponent<UIAnimationScaleAbsolute>().Setup(0.001f, 1, 0, 0.1f, EasingType.CircularOut));
            }

            _animations.ForcePlay();

            //Wait for animations in the end
            while (_animations.IsPlaying())
                yield return new WaitForEndOfFrame();

            _isChanging = false;
        }

        void ShowCategory(string id)
        {
            // Filters all store items by ShouldShowItemForCategory and sorts them with
            // CompareItemsByOrder before replacing the plates.
            List<StoreItemRef> items = Env.play.reference.GetAll<StoreItemRef>();

            items = items.FindAll((StoreItemRef i) => { return ShouldShowItemForCategory(i, id); });

            items.Sort(Env.play.CompareItemsByOrder);

            RemovePlates();

            foreach (StoreItemRef item in items)
            {
                BigItemPlate plate = BigItemPlate.Create();
                Utils.PlaceUnder(plate.gameObject, ItemsCenterer.transform);
                _plates.Add(plate);

                plate.Init(item);
            }

            ItemsCenterer.Reposition();

            CategoryRef catRef = Env.play.reference.Get<CategoryRef>(id);

            // For the medkits category, the description is formatted with the health of the first
            // MedkitRef, so that list must not be empty.
            if (catRef.id == Config.MEDKITS_CATEGORY_ID)
            {
                float health = Env.play.reference.GetAll<MedkitRef>()[0].health;
                CategoryDescription.nonLocalizedText = Strings.GetStringFormat(catRef.lid_description, health);
            }
            else
            {
                CategoryDescription.nonLocalizedText = Strings.GetString(catRef.lid_description);
            }
        }

        bool ShouldShowItemForCategory(StoreItemRef item, string categoryId)
        {
            if (item.Get_category_id() != categoryId) //exclude unneccessary categories
                return false;

            // A hidden item is shown only when the inventory already holds its item.
            if(item.Get_hidden() && !Env.play.rules.gameState.Inventory.HasItem(item.Get_item_id())) //all hidden but bought items
                return false;

            return true;
        }

        private void RemovePlates()
        {
            // Animations are stopped before the plates they drive are removed.
            _animations.StopAndClear();

            _plates.ForEach((BigItemPlate p) => { p.Remove(); });
            _plates.Clear();
        }

        private void Awake()
        {
            // Loads the equipment category used by TopPanelTitle and hooks Select to tab changes.
            _category = Env.play.reference.Get<CategoryRef>(Config.EQUIPMENT_CATEGORY_ID);
            CategoriesControl.OnSelected += Select;
        }
    }
}
