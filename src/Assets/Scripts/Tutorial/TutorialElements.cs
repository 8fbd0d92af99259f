/*
 * Keeps a registry of the TutorialElement components found under ElementsParent, grouped by
 * ItemType, so tutorial steps can show, hide, lock or unlock them by type or all at once. Activate
 * and OnTutorialElementsUpdate rebuild the registry from the hierarchy, and until one of them runs
 * every lookup finds nothing. Group setters go through ForEach and ForAll to per-element calls
 * that check for null. The visible-element queries also require the element's GameObject to be
 * active in the hierarchy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenmetor.ContractKiller3
{
    public class TutorialElements : MonoBehaviour, ITutorialEntity
    {
        /// <summary>
        /// Members take explicit or counted values. EMPs is 11 and ModelRotator is fixed at 20, so
        /// 12 to 19 have no member, and later members count on from 21 up to HCBuy at 35.
        /// </summary>
        public enum ItemType
        {
            None = -1,
            ZoomButton = 0,
            HealthBar,
            PauseButton,
            CoverButton,
            SwitchWeaponButton,
            MedkitButton,
            ThrowableButton,
            Weapon,
            Fire,
            Knives,
            Frags,
            EMPs,
            ModelRotator=20,
            TCBuy,
            SCBuy,
            ManaBar,
            Fight,
            KnifeButon,
            LawRocketButton,
            StickyButon,
            ChangeCoverForward,
            ChangeCoverLeft,
            ChangeCoverRight,
            HealthManaBarsBackground,
            FindMatch,
            Attack,
            Collect,
            HCBuy
        }

        /// <summary>
        /// A list is created only when an element of that type is found, so every stored list holds
        /// at least one entry.
        /// </summary>
        private Dictionary<ItemType, List<TutorialElement>> _data = new Dictionary<ItemType, List<TutorialElement>>();
		public GameObject ElementsParent;
		
		public void SetAllVisible(bool visible)
        {
            ForAll(element => SetVisible(element, visible));
        }

        public void SetAllLocked(bool locked)
        {
            ForAll(element => SetLocked(element, locked));
        }

        public void SetVisible(ItemType itemType, bool visible)
        {
            ForEach(itemType, element => SetVisible(element, visible));
        }

        public void SetLocked(ItemType itemType, bool locked)
        {
            ForEach(itemType, element => SetLocked(element, locked));
        }

		/// <summary>
		/// Returns null for a type with no registered elements, otherwise the first element in
		/// collection order. Stored lists are never empty, so index 0 exists whenever the key does.
		/// </summary>
		public TutorialElement GetFirst(ItemType itemType)
        {
            return _data.ContainsKey(itemType) ? _data[itemType][0] : null;
        }

        public TutorialElement GetFirstVisible(ItemType itemType)
        {
            return GetAll(itemType).FirstOrDefault(e => e.Visible && e.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Returns the stored list itself, so changes to it alter the registry. An unknown type
        /// gets a fresh empty list instead.
        /// </summary>
        public List<TutorialElement> GetAll(ItemType itemType)
        {
            return _data.ContainsKey(itemType) ? _data[itemType] : new List<TutorialElement>();
        }

        /// <summary>
        /// Scans every type and keeps only elements flagged Visible whose GameObject is also active
        /// in the hierarchy.
        /// </summary>
        public List<TutorialElement> GetAllVisible()
        {
            var elements = new List<TutorialElement>();
            foreach (var itemType in _data)
            {
                foreach (var element in itemType.Value)
                {
                    if (element.Visible && element.gameObject.activeInHierarchy)
                    {
                        elements.Add(element);
                    }
                }
            }
            return elements;
        }

	    /// <summary>
	    /// Drops the registry. CollectElements recreates the dictionary if it is called again
	    /// afterwards.
	    /// </summary>
	    void OnDestroy()
	    {
            _data.Clear();
            _data = null;
        }
		
		public void Activate()
        {
            CollectElements();
        }

        public void Deactivate()
        {
			
        }

        public void OnTutorialElementsUpdate()
        {
            CollectElements();
        }
#region LocalPrivate

        /// <summary>
        /// Rebuilds the registry from scratch, so elements removed from the hierarchy since the
        /// last call drop out. Passing true to GetComponentsInChildren also returns components on
        /// inactive children, so hidden elements are registered and can be shown later.
        /// </summary>
        private void CollectElements()
        {
            if (_data == null)
                _data = new Dictionary<ItemType, List<TutorialElement>>();

            _data.Clear();
            var elements = this.ElementsParent.GetComponentsInChildren<TutorialElement>(true);
            foreach (var element in elements)
            {
                if (!_data.ContainsKey(element.ItemType))
                    _data.Add(element.ItemType, new List<TutorialElement>());

                _data[element.ItemType].Add(element);
            }
        }

        private void ForEach(ItemType itemType, Action<TutorialElement> action)
        {
            foreach (var itemsForType in GetAll(itemType))
            {
                action(itemsForType);
            }
        }

        private void ForAll(Action<TutorialElement> action)
        {
            foreach(var items in _data)
            {
                foreach(var element in items.Value)
                {
                    action(element);
                }
            }
        }

        /// <summary>
        /// The null check also skips components destroyed since the last collection, because
        /// Unity's equality reports destroyed objects as null.
        /// </summary>
        private void SetVisible(TutorialElement element, bool visible)
        {
            if (element == null)
                return;
            element.SetVisible(visible);
        }

        private void SetLocked(TutorialElement element, bool locked)
        {
            if (element == null)
                return;

            element.SetLocked(locked);
        }

#endregion LocalPrivate
}
}
