using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A store item's plate in StoreScreen's row (a tab button): its name, badge and sale mark.
	public class BaseItemPlate : UIElement
	{
		public LabelLocalization NameLabel;
		public GameObject Badge;
		public UISprite BadgeBackground;
		public LabelLocalization BadgeLabel;
		public GameObject Sale;
		public int CellWidth = 300;

		protected int _level;

		public Model.StoreItemRef Item { get; private set; }

		public virtual void Init(Model.StoreItemRef item, int level)
		{
			Item = item;
			_level = level;
			Refresh();
		}

		public virtual void Refresh()
		{
			NameLabel.nonLocalizedText = Strings.GetString(Item.Get_lid());

			bool badge = Env.play.IsWithItemBadge(Item);
			Badge.SetActive(badge);
			if (badge)
			{
				BadgeLabel.nonLocalizedText = Strings.GetString(Item.Get_lid_badge_text());
				if (!string.IsNullOrEmpty(Item.Get_badge_color()))
				{
					BadgeBackground.color = NGUIText.ParseColor(Item.Get_badge_color());
				}
				if (!string.IsNullOrEmpty(Item.Get_badge_text_color()))
				{
					BadgeLabel.label.color = NGUIText.ParseColor(Item.Get_badge_text_color());
				}
			}

			Sale.SetActive(Env.play.HasNewPrice(Item, Model.CountableItem.Type.sc) || Env.play.HasNewPrice(Item, Model.CountableItem.Type.hc) || Env.play.HasNewPrice(Item, Model.CountableItem.Type.tc));
		}
	}
}
