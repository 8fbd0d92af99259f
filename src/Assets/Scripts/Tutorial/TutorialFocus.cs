/*
 * Highlights the HUD sprites of one tutorial item type at a time. FocusOn first clears the
 * previous highlight, then activates each matching element's sprite, starts its tutorial blinking
 * and records it in _focusedOn. ClearFocus stops blinking on the recorded sprites and deactivates
 * them, so unfocused sprites end up hidden. SetElements must be called before FocusOn.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3
{
    public class TutorialFocus : MonoBehaviour, ITutorialEntity
    {
        private TutorialElements _elements;
        private List<UIWidget> _focusedOn = new List<UIWidget>();

        public void SetElements(TutorialElements elements)
        {
            _elements = elements;
        }

        public void FocusOn(TutorialElements.ItemType itemType)
        {
            ClearFocus();
            foreach (var tutorialElement in _elements.GetAll(itemType))
            {
                var sprite = tutorialElement.GetSprite();
                FocusOnSprite(sprite);
                _focusedOn.Add(sprite);
            }
        }

        public void ClearFocus()
        {
            // Sprites destroyed since they were focused are skipped by the null check in
            // ClearFocusOnSprite, and the list is emptied either way.
            foreach (var sprite in _focusedOn)
            {
                ClearFocusOnSprite(sprite);
            }
            _focusedOn.Clear();
        }

		void OnDestroy ()
		{
			_elements = null;
            _focusedOn.Clear();
            _focusedOn = null;
		}

		public void Activate ()
		{
		}
		
		public void Deactivate ()
		{
		}
		
		private void FocusOnSprite(UIWidget sprite)
        {
            sprite.gameObject.SetActive(true);
            UIAnimationPresets.StartTutorialBlinking(sprite);
        }

        private void ClearFocusOnSprite(UIWidget sprite)
        {
            if (sprite != null)
            {
                UIAnimationPresets.StopTutorialBlinking(sprite);
                sprite.gameObject.SetActive(false);
            }
        }
	}
}
