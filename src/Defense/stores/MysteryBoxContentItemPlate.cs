using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// One item of a mystery box on the spinning reel: its icon, name (with amount) and box badge;
	// the box's first item is its top prize and is marked so.
	public class MysteryBoxContentItemPlate : UIElement
	{
		public UIWidget Widget;
		public UILabel Label;
		public StoreItemIcon Icon;
		public GameObject Badge;
		public LabelLocalization BadgeLabel;
		public GameObject TopPrize;

		Transform _cachedTransform;

		public Model.StoreItemRef Item { get; private set; }

		public Transform cachedTransform
		{
			get
			{
				if (_cachedTransform == null)
				{
					_cachedTransform = transform;
				}
				return _cachedTransform;
			}
		}

		public static MysteryBoxContentItemPlate Create()
		{
			return UIElement.Create<MysteryBoxContentItemPlate>("GUI/Menu/Prefabs/Store/MysteryBoxContentItemPlate");
		}

		public void Init(Model.StoreItemRef item, bool topPrize)
		{
			Item = item;
			Icon.Init(item);
			Label.text = item.Get_amount() > 1 && !string.IsNullOrEmpty(item.Get_lid_amounts()) ? Strings.GetStringFormat(item.Get_lid_amounts(), item.Get_amount()) : Strings.GetString(item.Get_lid());
			bool badge = Env.play.IsWithBoxBadge(item);
			Badge.SetActive(badge);
			if (badge)
			{
				BadgeLabel.nonLocalizedText = Strings.GetString(item.Get_lid_box_badge_text());
			}
			TopPrize.SetActive(topPrize);
			Show();
		}

		public void Show()
		{
			Widget.gameObject.SetActive(true);
		}

		public void Hide()
		{
			Widget.gameObject.SetActive(false);
		}
	}
}
