using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// An empty weapon slot; a tap opens the store's category of that weapon type.
	public class WeaponPlateEmpty : BaseWeaponPlate
	{
		void OnClick()
		{
			CategoryRef category = Env.play.GetStoreCategoryForWeaponType(WeaponType);
			if (category != null)
			{
				ScreensManager.Instance.SwitchTo<StoreScreen>(s => (s as StoreScreen).Init(category.id, false));
			}
		}
	}
}
