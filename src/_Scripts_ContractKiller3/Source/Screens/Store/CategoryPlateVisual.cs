using System;
using UnityEngine;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3
{
	// The look of a store category tile: its title, a badge (text and colours from the store item
	// that carries it) and an appear animation; a tap calls the action given to Init.
	public class CategoryPlateVisual : MonoBehaviour
	{
		public LabelLocalization TitleLabel;
		public GameObject Badge;
		public UISprite BadgeBackground;
		public LabelLocalization BadgeLabel;

		Action _onTapped;

		public void Init(Action onTapped, string lid)
		{
			_onTapped = onTapped;
			TitleLabel.nonLocalizedText = Strings.GetString(lid);
		}

		public void RefreshBadge(string lid, string color, string textColor)
		{
			bool show = !string.IsNullOrEmpty(lid);
			Badge.SetActive(show);
			if (!show)
			{
				return;
			}
			BadgeLabel.nonLocalizedText = Strings.GetString(lid);
			if (!string.IsNullOrEmpty(color))
			{
				BadgeBackground.color = NGUIText.ParseColor(color);
			}
			if (!string.IsNullOrEmpty(textColor))
			{
				BadgeLabel.label.color = NGUIText.ParseColor(textColor);
			}
		}

		public void PlayAppearAnimation()
		{
			this.ForEachUIAnimation(a => a.ForcePlay());
		}

		void OnClick()
		{
			LangUtils.InvokeEvent(_onTapped);
		}
	}
}
