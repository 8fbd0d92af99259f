using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
	// A weapon the player has in a slot: name, power and stars; a tap opens its upgrades.
	public class WeaponPlate : BaseWeaponPlate
	{
		public LabelLocalization NameLabel;
		public LabelLocalization PowerLabel;
		public ItemStarsPlate StarsPlate;

		private PlayerWeaponRef _weapon;

		public void Init(PlayerWeaponRef weapon)
		{
			_weapon = weapon;
			Init(weapon.type);
		}

		public void OnActivate()
		{
			NameLabel.nonLocalizedText = Strings.GetString(_weapon.lid);
			PowerLabel.nonLocalizedText = Env.play.GetPower(_weapon).ToString();
			StarsPlate.SetCount(_weapon);
		}

		void OnClick()
		{
			string id = _weapon.id;
			ScreensManager.Instance.SwitchTo<UpgradesScreen>(s => (s as UpgradesScreen).Init(Env.player.GetWeapon(id)));
		}
	}
}
