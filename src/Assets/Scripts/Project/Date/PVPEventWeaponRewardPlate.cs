using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A PVP event reward row that gives a weapon: the places it goes to and the weapon.
	public class PVPEventWeaponRewardPlate : PVPEventPlaceRewardPlate
	{
		public LabelLocalization NameLabel;
		public LabelLocalization PowerLabel;
		public ItemStarsPlate StarsPlate;
		public StoreItemIcon Icon;

		public void Init(PlayerWeaponRef weapon, StoreItemRef storeItem, long placeFrom, long placeTo, UIScrollView scrollView)
		{
			Init(placeFrom, placeTo, scrollView);
			NameLabel.nonLocalizedText = Strings.GetString(weapon.lid);
			PowerLabel.nonLocalizedText = Env.play.GetShownPower(weapon).ToString();
			StarsPlate.SetCount(weapon);
			Icon.Init(storeItem);
		}
	}
}
