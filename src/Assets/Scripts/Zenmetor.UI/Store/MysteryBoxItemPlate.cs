using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// StoreScreen's plate for a mystery box or an item pack: its icon over the common plate.
	public class MysteryBoxItemPlate : BaseItemPlate
	{
		public StoreItemIcon Icon;

		public static MysteryBoxItemPlate Create()
		{
			return UIElement.Create<MysteryBoxItemPlate>("GUI/Menu/Prefabs/Store/MysteryBoxItemPlate");
		}

		public override void Init(Model.StoreItemRef itemRef, int level)
		{
			base.Init(itemRef, level);
			Icon.Init(itemRef);
		}
	}
}
